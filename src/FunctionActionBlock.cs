/*
 * Function command block that remembers a normal and a dim sprite, set after the base block
 * initialisation, and shows one or the other through the block's UI manager.
 */
using UnityEngine;

public class FunctionActionBlock : LCActionBlocks
{
    Sprite functionSprite, functionDimSprite;

    public void InitBlock(CommandDetails.CommandActions commandAction, int commandLimit, CommandManagerBase commandManager, Sprite functionSprite, Sprite functionDimSprite){
        InitBlock(commandAction, commandLimit, commandManager);
        this.functionSprite = functionSprite;
        this.functionDimSprite = functionDimSprite;
    }

    public void SetImageToDim(bool isDim){
        lcActionBlocksUiManager.SetImageSprite(isDim ? functionDimSprite : functionSprite);
    }
}
