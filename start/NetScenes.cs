// What the scene files of the online team game (ARGameMode_Collaboration, the teacher's invitation on the
// level screen) and of the LAN classroom (VerifyAppData, CollaborativeClassroom) hold beside their root
// components: panels that start hidden, references that the scene leaves empty. SceneTable's Values and
// Layout hand them to the fields and roots that the scene files set.
using System;
using System.Linq;
using UnityEngine;

namespace Start
{
    public static class NetScenes
    {
        /// The object that the field holds, hidden at load (a panel or overlay that opens later).
        public static Func<Component, object> Inactive(string field) => GameScene.HiddenHolding(field);

        /// A reference that the scene file leaves empty (the filler's stand-in for it is taken away).
        public static Func<Component, object> None(string field) => c =>
        {
            if (c.GetType().GetField(field).GetValue(c) is Component made) UnityEngine.Object.DestroyImmediate(made.gameObject);
            return null;
        };

        /// The other players' status slots: the panel that the multiplayer manager fills is the one the UI reads.
        public static object OtherPlayersPanel(Component c) => UnityEngine.Object.FindObjectOfType<LCMultiplayerManager>(true).otherPlayers;

        /// Roots of the ARGameMode_Collaboration scene besides its managers.
        public static readonly (string, Type[], string)[] CollaborationRoots = {
            ("pauseMenu", new[] { typeof(CollaborationPauseMenu) }, "Untagged"),
            ("observerMenu", new[] { typeof(CollaborationPauseMenu) }, "Untagged"),
            ("otherPlayers", new[] { typeof(RectTransform) }, "Untagged"),
            ("otherPlayer_1", new[] { typeof(RectTransform), typeof(InGamePlayerStatus) }, "Untagged"),
            ("otherPlayer_2", new[] { typeof(RectTransform), typeof(InGamePlayerStatus) }, "Untagged"),
            ("otherPlayer_3", new[] { typeof(RectTransform), typeof(InGamePlayerStatus) }, "Untagged") };

        public static readonly (string, string, bool)[] CollaborationLayout = {
            ("otherPlayer_1", "otherPlayers", false), ("otherPlayer_2", "otherPlayers", false), ("otherPlayer_3", "otherPlayers", false) };

        /// The single game's map and block content (not its scene manager's), the shared-screen game's spaceman as the
        /// player template, and the team game's menus and panels.
        public static (string, string, object)[] CollaborationValues() => GameScene.Values()
            .Where(v => v.Item2 != "playerCtrlTemplate" && v.Item1 != "GameSceneManager")
            .Concat(ClassroomScenes.CollabValues().Where(v => v.Item2 == "playerCtrlTemplate"))
            .Concat(CollaborationPanels).ToArray();

        static readonly (string, string, object)[] CollaborationPanels = {
            ("pauseMenu", "menuOverlay", Inactive("menuOverlay")),
            ("observerMenu", "menuOverlay", Inactive("menuOverlay")),
            ("MultiplayerManager", "reconnectingPanel", Inactive("reconnectingPanel")),
            ("GameSceneManager", "otherPlayersPanelTransform", (Func<Component, object>)OtherPlayersPanel) };

        /// The teacher's invitation on the level screen, with its waiting room's four player slots.
        public static readonly (string, Type[], string)[] InvitationRoots = {
            ("TeacherInvitation", new[] { typeof(TeacherInvitation) }, "Untagged"),
            ("playersList", new[] { typeof(RectTransform) }, "Untagged"),
            ("playerSlot_1", new[] { typeof(RectTransform), typeof(PlayerInfo) }, "Untagged"),
            ("playerSlot_2", new[] { typeof(RectTransform), typeof(PlayerInfo) }, "Untagged"),
            ("playerSlot_3", new[] { typeof(RectTransform), typeof(PlayerInfo) }, "Untagged"),
            ("playerSlot_4", new[] { typeof(RectTransform), typeof(PlayerInfo) }, "Untagged") };

        public static readonly (string, string, bool)[] InvitationLayout = {
            ("playersList", "TeacherInvitation", true),
            ("playerSlot_1", "playersList", false), ("playerSlot_2", "playersList", false),
            ("playerSlot_3", "playersList", false), ("playerSlot_4", "playersList", false) };

        public static readonly (string, string, object)[] InvitationValues = {
            ("TeacherInvitation", "overlay", Inactive("overlay")),
            ("TeacherInvitation", "invitePanel", Inactive("invitePanel")),
            ("TeacherInvitation", "waitingRoom", Inactive("waitingRoom")),
            ("TeacherInvitation", "reconnectPanel", Inactive("reconnectPanel")),
            ("TeacherInvitation", "reconnectingPanel", Inactive("reconnectingPanel")),
            ("TeacherInvitation", "waitingAnimationPanel", Inactive("waitingAnimationPanel")),
            ("TeacherInvitation", "roundEndPanel", Inactive("roundEndPanel")) };
    }
}
