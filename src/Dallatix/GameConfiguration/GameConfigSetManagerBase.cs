/*
 * Keeps a list of available GameConfigSet objects and one set marked as production, both filled in
 * by subclasses through the protected setters. It also pushes a chosen set into GameConfig at
 * runtime.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dallatix.GameConfiguration
{
    public abstract class GameConfigSetManagerBase
    {
        protected GameConfigSet productionGameConfigSet;
        protected List<GameConfigSet> allGameConfigSets = new List<GameConfigSet>();

        protected void SetAllGameConfigSets(params GameConfigSet[] gameConfigSetList)
        {
            // Clearing first makes each call replace the list instead of appending to it.
            allGameConfigSets.Clear();
            allGameConfigSets.AddRange(gameConfigSetList);
        }

        protected void SetProductionGameConfigSet(GameConfigSet gameConfigSet)
        {
            productionGameConfigSet = gameConfigSet;
        }

        public GameConfigSet GetProductionConfigSet()
        {
            return productionGameConfigSet;
        }

        public List<GameConfigSet> GetAllConfigSets()
        {
            // Returns the stored list itself, so any change the caller makes also changes the
            // manager's list.
            return allGameConfigSets;
        }

        public GameConfigSet GetEmptyConfigSets()
        {
            // Builds a new instance on each call, with every field at its default value.
            return new GameConfigSet
            {
            };
        }

        public void SetRuntimeGameConfig(GameConfigSet gameConfigSet)
        {
            // The same set goes to both GameConfig setters, and this one is called first.
            GameConfig.SetRuntimeCPGameConfig(gameConfigSet);
            GameConfig.SetRuntimeGameConfig(gameConfigSet);
        }
    }
}
