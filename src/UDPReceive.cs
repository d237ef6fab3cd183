/*
 * Listens for classroom announcements over UDP on a background thread and feeds them to the
 * classroom selection panel on the main thread. Each packet is parsed as JSON. One with a
 * non-empty ip is added to GameDataCtx.receivedCollaborationCourseDetailsDict under its base URL
 * unless that key is already there. It also refreshes the timestamp of a matching button, restarts
 * the show-button countdown and raises a flag that Update turns into UpdateContent. Update runs
 * the countdown, removes buttons older than the expiry time every check interval, and shows or
 * hides the intranet button, hiding the panel with it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using UnityEngine;
using SimpleJSON;
using Dallatix.Core;

#pragma warning disable 0649

public class UDPReceive : MonoBehaviour
{
    public VerifyAppData verifyAppData;
    public CollaborativeClassroomSceneManager collaborativeClassroomSceneManager;

    /// <summary>
    /// Read when the listener thread creates its UdpClient, so a change takes effect on the next
    /// init.
    /// </summary>
    public int udpPort = 18475;
    public string lastReceivedUDPPacket = "";
    public string allReceivedUDPPackets = ""; // clean up this from time to time!

    // receiving Thread
    Thread receiveThread;

    // udpclient object
    UdpClient client;

    private SelectCollaborativeClassroomPanelController selectCollaborativeClassroomPanelController;

    /// <summary>
    /// Pause after each packet or error before the next Receive, so at most about two packets per
    /// second are handled.
    /// </summary>
    private const int listenIntervalMilliSec = 500;
    public bool isShowBtn = false;

    private bool willUpdatePanelContent;
    private bool isPanelContentFirstUpdated;



    #region Expire Sec/Counter
    /// <summary>
    /// Reset to btnRefreshCounterMax by every packet with an ip; once Update counts it below zero,
    /// the intranet button is hidden.
    /// </summary>
    private float btnRefreshCounter = 0f;
    private const float btnRefreshCounterMax = 30f;
    /// <summary>
    /// Buttons whose stored time is more than this many seconds old are destroyed by
    /// CheckCourseControllerExpiryAndRemove.
    /// </summary>
    private const float courseControllerExpireTime = 30f;
    #endregion

    #region Expire Sec/Counter
    /// <summary>
    /// Starts at 0, so the first Update only takes it below zero and the first expiry check runs on
    /// the second frame; later checks come every courseCheckInterval seconds.
    /// </summary>
    private float courseTimer = 0f;
    private const float courseCheckInterval = 30f;
    #endregion



    /// <summary>
    /// init is called here on the first enable; OnEnable calls it only on later re-enables.
    /// </summary>
    public void Start()
    {
        init();
    }

    private void OnEnable()
    {
        // After a disable the listener is gone (receiveThread is cleared) but the client stays set,
        // so only a re-enable starts it again; the first enable leaves that to Start.
        if (client != null)
        {
            init();
        }
    }

    private void OnDisable()
    {
        AbortListenerThread();
    }

    private void OnApplicationQuit()
    {
        AbortListenerThread();
    }

    private void Update()
    {
        if (courseTimer >= 0)
        {
            courseTimer -= Time.deltaTime;
        }
        else
        {
            courseTimer = courseCheckInterval;

            CheckCourseControllerExpiryAndRemove();
            // With no buttons left, the button is hidden at once and the countdown is zeroed
            // instead of waiting for it to run out.
            if (selectCollaborativeClassroomPanelController.GetControllerDict().Count == 0)
            {
                btnRefreshCounter = 0;
                isShowBtn = false;
            }
        }

        // The flag is raised on the listener thread, but UpdateContent instantiates objects, which
        // Unity allows only on the main thread, so the work is done here.
        if (willUpdatePanelContent)
        {
            willUpdatePanelContent = false;
            UpdatePanelContent();
        }

        if (btnRefreshCounter >= 0)
        {
            btnRefreshCounter -= Time.deltaTime;
        }
        else
        {
            isShowBtn = false;
        }


        // Applied every frame, so the button follows isShowBtn even when the listener thread has
        // changed it.
        SetIntranetBtnActive(isShowBtn);

        // Closing the panel together with the button keeps it from staying open with no button to
        // reach it; opening it is left to other code.
        if (!isShowBtn)
        {
            SetCoursePanelActive(isShowBtn);
        }
    }

    private void AbortListenerThread()
    {
        // Thread.Abort throws on this runtime: the thread ends by itself once it is no longer the
        // listener (closing the client below ends its blocking Receive).
        receiveThread = null;
        if (client != null)
        {
            client.Close();
        }
    }

    private void SetIntranetBtnActive(bool isActive)
    {
        if (verifyAppData != null)
        {
            verifyAppData.SetIntranetCollabButtonActive(isActive);
            // The badge is shown only while the panel is closed, but the new-content flag is
            // cleared either way, so each batch of new buttons raises the badge at most once.
            if (selectCollaborativeClassroomPanelController.GetHasNewContent())
            {
                if (!selectCollaborativeClassroomPanelController.GetPanelActive())
                {
                    verifyAppData.SetIntranetCollabButtonBadgeActive(true);
                }
                selectCollaborativeClassroomPanelController.SetHasNewContent(false);
            }
        }
    }

    private void SetCoursePanelActive(bool isActive)
    {
        selectCollaborativeClassroomPanelController.SetPanelActive(isActive);
    }


    private void UpdatePanelContent()
    {
        selectCollaborativeClassroomPanelController.UpdateContent();
    }

    private void CheckCourseControllerExpiryAndRemove()
    {
        print("Check Expiry");

        List<string> courseControllerToRemoveStrSet = new List<string>();
        foreach (KeyValuePair<string, CollaborationCourseController> kp in selectCollaborativeClassroomPanelController.GetControllerDict())
        {
            // Example: a button stamped 31 seconds ago gives 31 > 30 and is removed; repeated
            // packets from the same address call UpdateDateTime and keep it alive.
            System.TimeSpan timeDiff = System.DateTime.Now - kp.Value.GetCreatedTime();
            double diffInSecond = timeDiff.TotalSeconds;
            
            print("TS SEC: " + diffInSecond);

            if (diffInSecond > courseControllerExpireTime)
            {
                courseControllerToRemoveStrSet.Add(kp.Key);
            }
        }

        // Keys are collected first because removing from a Dictionary while enumerating it throws
        // InvalidOperationException.
        foreach (string removeKey in courseControllerToRemoveStrSet)
        {
            GameObject goToRemove = selectCollaborativeClassroomPanelController.GetControllerDict()[removeKey].gameObject;
            selectCollaborativeClassroomPanelController.GetControllerDict().Remove(removeKey);

            Destroy(goToRemove);
        }
    }

    /// <summary>
    /// The panel controller is taken from VerifyAppData first, then from the scene manager; with
    /// neither available, the error is logged and no listener starts.
    /// </summary>
    private void init()
    {
        if (selectCollaborativeClassroomPanelController == null && verifyAppData != null)
        {
            selectCollaborativeClassroomPanelController = verifyAppData.selectCollaborativeClassroomPanelController;
        }

        if (selectCollaborativeClassroomPanelController == null && collaborativeClassroomSceneManager != null)
        {
            selectCollaborativeClassroomPanelController = collaborativeClassroomSceneManager.selectCollaborativeClassroomPanelController;
        }

        if (selectCollaborativeClassroomPanelController == null)
        {
            Debug.LogError("SelectCollaborativeClassroomPanelController is not properly set!!");
            return;
        }




        // Clears entries left from an earlier listener, so only packets received from now on
        // become buttons.
        GameDataCtx.receivedCollaborationCourseDetailsDict.Clear();
        // Endpoint where to receive data.
        AbortListenerThread();

        print("UDPSend.init()");

        // create thread for reading UDP messages
        receiveThread = new Thread(new ThreadStart(ReceiveData));
        receiveThread.IsBackground = true;
        receiveThread.Start();
    }

    // receive thread
    private void ReceiveData()
    {
        // An exception left on a thread ends the whole program on this runtime (Unity only logs it),
        // e.g. when another program on the device holds the port.
        try { client = new UdpClient(udpPort); }
        catch (Exception err) { print(err.ToString()); return; }
        // The loop ends once AbortListenerThread or a later init replaces receiveThread, which
        // leaves at most one thread acting as the listener.
        while (receiveThread == Thread.CurrentThread)
        {
            try
            {
                // Bytes empfangen.
                IPEndPoint anyIP = new IPEndPoint(IPAddress.Any, 0);
                byte[] data = client.Receive(ref anyIP);

                // Bytes mit der UTF8-Kodierung in das Textformat kodieren.
                string text = Encoding.UTF8.GetString(data);

                print("UDP Receive: " + text);
                lastReceivedUDPPacket = text;
                JSONNode json = JSON.Parse(lastReceivedUDPPacket);
                // A packet without "ip" yields a null or empty string and adds nothing; a missing
                // "port" reads as 0.
                string ip = (string)json["ip"];
                int port = json["port"].AsInt;
                isShowBtn = true;
                if (!String.IsNullOrEmpty(ip))
                {
                    isShowBtn = true;
                    btnRefreshCounter = btnRefreshCounterMax;
                    
                    string key = CollaborationCourseDetails.CreateBaseUrl(ip, port);
                    // An address already waiting in the shared dictionary is not added twice; its
                    // timestamp is refreshed below only if it already has a button.
                    if (!string.IsNullOrEmpty(key) && !GameDataCtx.receivedCollaborationCourseDetailsDict.ContainsKey(key))
                    {
                        CollaborationCourseDetails collaborationCourseDetails = GameUtil.GetClassFromJSONString<CollaborationCourseDetails>(json.ToString());
                        collaborationCourseDetails.InitUrl();
                        GameDataCtx.receivedCollaborationCourseDetailsDict.Add(collaborationCourseDetails.baseUrl, collaborationCourseDetails);

                        // TO UPDATE THE TIME WHEN RECEIVED THE SAME IP (but different port)
                    }

                    if (selectCollaborativeClassroomPanelController.GetControllerDict().ContainsKey(key))
                    {
                        selectCollaborativeClassroomPanelController.GetControllerDict()[key].UpdateDateTime();
                    }

                    // Raised on every packet with an ip, even with nothing new, so Update calls
                    // UpdateContent, which also clears entries that already have buttons.
                    willUpdatePanelContent = true;
                }

                // Grows with every packet that parses until getLatestUDPPacket empties it.
                allReceivedUDPPackets += text;
            }
            catch (Exception err)
            {
                // Parse failures and socket errors are only logged. After the client is closed,
                // Receive fails here, and the loop condition then ends the thread.
                print(err.ToString());
            }
            Thread.Sleep(listenIntervalMilliSec);
        }
    }

    /// <summary>
    /// Returns only the most recent packet, and clears the accumulated packet log as a side effect.
    /// </summary>
    public string getLatestUDPPacket()
    {
        allReceivedUDPPackets = "";
        return lastReceivedUDPPacket;
    }
}
