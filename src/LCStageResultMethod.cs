/*
 * Tracks a stage's elapsed time and collected stars, drives the energy bar, and at game end
 * chooses by game mode and player count whether to upload results, fetch the next stage, or go
 * straight to the win animation and result panel. Uploads share one pattern: show a loading canvas
 * now or after a delay, send through AccountManager, then on success hide it and run the stored
 * finished action, or on a network-type error offer a retry popup that re-enters the matching
 * Recursive method. The finished actions live in fields, so each public Send method sets them
 * before its Recursive call, and a later send replaces an earlier one's action. Retry counters and
 * isDelayLoadingCanvas also persist across attempts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;

public partial class LCStageResult : MonoBehaviour {
    /// <summary>
    /// The last instance to wake becomes the shared instance.
    /// </summary>
    private void Awake() {
        instance = this;
    }

    /// <summary>
    /// Losing focus pauses the timer in Update until focus returns.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus) {
        isPaused = !hasFocus;
    }

    private void Update() {
        if (!isPaused && continueRunningTime) {
            // Counts seconds only while focused and only until GameEnd clears continueRunningTime.
            timeSpent += Time.deltaTime;
        }
    }

    public int GetPlayerReachEndPointCount() {
        return playerReachEndPoint;
    }

    void Start() {
        InitStageResult();
    }

    /// <summary>
    /// Resets the run state and the energy bar text, for example to 0/12 when totalStarsInMap is
    /// 12; totalStarsInMap itself is kept.
    /// </summary>
    public void InitStageResult() {
        timeSpent = 0;
        continueRunningTime = true;
        playerReachEndPoint = 0;
        goodCrystalInBox = 0;
        totalStars = 0;
        energyBar.fillAmount = 0f;
        energyBarPercentageText.text = "0/" + totalStarsInMap;
        resultPanel.SetAreaValue(LanguageManager.instance.GetWord("MISSION", null, false) + " " + AccountManager.instance.ChosenStageNum);
    }

    public int GetTotalStars() {
        return totalStars;
    }

    public int GetTimeSpent() {
        // Converts seconds to whole milliseconds by truncation, so 12.3456 seconds gives 12345.
        int timeSpentInInt = (int)(timeSpent * 1000f);
        return timeSpentInInt;
    }

    /// <summary>
    /// Returns 0 until the game is finished; after that the star condition manager scores the
    /// collected stars against the first command manager's result condition.
    /// </summary>
    public int GetResultStarCount() {
        if (!CodingGameManagerBase.Instance.GetIsGameFinished()) {
            return 0;
        }

        CommandManagerBase commandManager = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0];
        int totalResultStars = LCStarConditionManager.instance.CheckResultStarCondition(commandManager.GetResultStarConditionJson()
                                                                                        , totalStars);
        return totalResultStars;
    }

    public void SetSinglePlayerPanel() {
        // Text such as 3/5 for collected versus available stars, with the first command manager's
        // main panel command count used as the step count.
        string starReached = totalStars + "/" + totalStarsInMap;
        string stepCounter = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0].GetCurrentMainPanelCommandCount() + "";
        resultPanel.SetCrystalAndStepsCount(starReached, stepCounter);
        resultPanel.SetStarsCount(GetResultStarCount());
    }

    /// <summary>
    /// Adds to totalStarsInMap instead of replacing it, so calling this twice with 4 gives 8. When
    /// the map total is zero the energy bar is hidden and its text is left as it was.
    /// </summary>
    public void SetTotalNumberOfGoodCrystal(int goodCrystalCount) {
        totalNumberOfGoodCrystal = goodCrystalCount;
        totalStarsInMap += totalNumberOfGoodCrystal;

        if (totalStarsInMap == 0) {
            energyBarBase.SetActive(false);
            return;
        }

        energyBarPercentageText.text = "0/" + totalStarsInMap;
        energyBarBase.SetActive(true);
    }

    /// <summary>
    /// Clamps the counter at zero so extra leave calls cannot drive it negative.
    /// </summary>
    public void EndPointLeave() {
        playerReachEndPoint--;
        print("leave end point::" + playerReachEndPoint);
        if (playerReachEndPoint < 0) {
            playerReachEndPoint = 0;
        }
    }

    public void AddStarCollect() {
        totalStars++;
        // Keeps only the newest coroutine handle, and StopEnergyFill uses that handle.
        addEnergyCoroutine = StartCoroutine(AddEnergyBarValue());
    }

    /// <summary>
    /// Animates the fill toward totalStars divided by totalStarsInMap in steps of 0.05, one per
    /// frame, starting from the current fill. The last step can pass the exact ratio: a target of
    /// 1/3 reached from 0 ends at 0.35. The percentage text changes only after the loop finishes.
    /// </summary>
    IEnumerator AddEnergyBarValue() {
        float oldAmount = energyBar.fillAmount;
        float energyBarAmount = (float)totalStars / (float)totalStarsInMap;
        print("totalStars :: " + totalStars + "   totalStarsInMap :: " + totalStarsInMap);
        while (oldAmount < energyBarAmount) {
            oldAmount += 0.05f;
            yield return null;
            energyBar.fillAmount = oldAmount;
        }
        energyBarPercentageText.text = totalStars + "/" + totalStarsInMap;
        addEnergyCoroutine = null;
    }

    /// <summary>
    /// Stops the latest fill animation, which leaves the percentage text at its previous value.
    /// </summary>
    public void StopEnergyFill() {
        if (addEnergyCoroutine != null) {
            StopCoroutine(addEnergyCoroutine);
        }
    }

    /// <summary>
    /// Resets stars, the end point count and the bar for a retry, while leaving the timer and the
    /// map total untouched.
    /// </summary>
    public void RestartStarCollect() {
        totalStars = 0;
        playerReachEndPoint = 0;
        energyBar.fillAmount = 0f;
        energyBarPercentageText.text = "0/" + totalStarsInMap;
    }

    /// <summary>
    /// Stops the timer first, so the time that is sent or shown excludes the end sequence.
    /// Single-player learning center goes straight to the next-stage info. Other single-player
    /// modes outside classroom upload the trials and fetch the next-stage info once the upload
    /// finishes. Classroom and multiplayer games wait SendEntireTrialsToleratePeriod before the end
    /// animation.
    /// </summary>
    public void GameEnd() {
        continueRunningTime = false;
        CodingGameManagerBase.Instance.CommandManagersGameEnd();

        if (GameDataCtx.isSinglePlayer) {
            if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                //Single play mode of learning center
                GetNextStageInfo();
            }
            else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom){
                Invoke("StartEndGameAnimation", SendEntireTrialsToleratePeriod);
            }
            else {
                SendEntireTrialsToServer(true, GetNextStageInfo);
            }
        } else {
            Invoke("StartEndGameAnimation", SendEntireTrialsToleratePeriod);
        }
    }

	/// <summary>
	/// Asks the server for the room's teacher-assigned questions and walks them in order, stopping
	/// at the first one not over: if it auto-starts, a single-player game is loaded; otherwise the
	/// loop just stops and waits.
	/// </summary>
	public void GetTeacherAssignedQuestions() {
		Action<string> callback = delegate (string serverResponseCode) {
			// 2 means no open question was found, 1 means a game was loaded, 0 means waiting for
			// the teacher to start.
			int didStartNewGameMode = 2;
			string gameGroupUniqueId = "";

			TeacherQuestionResult result = JsonUtility.FromJson<TeacherQuestionResult>(serverResponseCode);

			foreach (TeacherQuestionsJSON tqJSON in result.result) {
				print("question id:: " + tqJSON.group_unique_id);
				print("question filename_ref:: " + tqJSON.filename_ref);
				print("question is_overed:: " + tqJSON.is_overed);

				// Set for every entry visited, so when all entries are over, the last entry's id
				// and group id remain.
				AccountManager.instance.ChosenStageId = tqJSON.question_id;
				gameGroupUniqueId = tqJSON.group_unique_id;

				if (tqJSON.is_overed!=1) {
					LCGameSocket.instance.UpdateWebPortalQuestion(tqJSON.group_unique_id);

					if (tqJSON.is_auto_start == 1) {
						didStartNewGameMode = 1;
						GameManager.LoadGameScene(GameDataCtx.InGameGameMode.Single);
						break;
					}
					else {
						didStartNewGameMode = 0;
						print("wait for teacher to start, pop new panel");
						break;
					}
				}
			}	//end for foreach

			//if no question is find or overed, show button to end the questions
			if (didStartNewGameMode == 2){
				// Reports the last visited group and shows the end button and the panel buttons so
				// the player can finish.
				LCGameSocket.instance.UpdateWebPortalQuestion(gameGroupUniqueId);

				collaborationEndButton.SetActive(true);

				resultPanel.ShowPanelButtons(true);

			}
		};

		Action<AccountManager.ErrorType> errorCallback = delegate (AccountManager.ErrorType errorType) {
			if (errorType != AccountManager.ErrorType.None) {
			}
		};

		AccountManager.instance.GetTeacherAssignedQuestions(AccountManager.instance.RoomId, callback, errorCallback);
	}

    /// <summary>
    /// Does nothing outside classroom multiplayer. Builds one JSON array per command manager, each
    /// holding that player's trials serialized with JsonUtility and reparsed into SimpleJSON; two
    /// players with 3 and 1 trials give [[t,t,t],[t]]. isDelayLoadingCanvas keeps whatever value an
    /// earlier send set.
    /// </summary>
    public void SendClassroomCollabEntireTrialsToServer(Action onFinished = null) {
		if (GameConfig.GameMode != GameConfigEnum.GameMode.Classroom || GameDataCtx.CurrentInGameGameMode != GameDataCtx.InGameGameMode.ClassroomMultiplayer) {
			return;
		}

		var commandManagers = CodingGameManagerBase.Instance.GetAllInUseCommandManagers();

		SimpleJSON.JSONArray playerResultArray = new SimpleJSON.JSONArray();

		for (int i = 0; i < commandManagers.Count; i++) {
			var resultsTrialsJSON = commandManagers[i].GetEntireGameResult();
			SimpleJSON.JSONArray playerResultTempArray = new SimpleJSON.JSONArray();

			foreach (var trial in resultsTrialsJSON.trialsList) {
				string jsonString = JsonUtility.ToJson(trial);
				playerResultTempArray.Add(SimpleJSON.JSON.Parse(jsonString));
			}

			playerResultArray.Add(playerResultTempArray);
		}

		// Stored before sending because the success and error callbacks read this field.
		sendEntireTrialsFinishedAction = onFinished;

		SendEntireTrialsToServerRecursive(playerResultArray.ToString());
    }

    /// <summary>
    /// In a finished learning center game, updates the local question status with the star count
    /// before uploading. starCount stays 0 unless the game is single-player with exactly one
    /// command manager whose result is not null.
    /// </summary>
    public void SendEntireTrialsToServer(bool isDelayLoadingCanvas, Action onFinished = null) {
        this.isDelayLoadingCanvas = isDelayLoadingCanvas;
        sendEntireTrialsFinishedAction = onFinished;

        if (CodingGameManagerBase.Instance.GetIsGameFinished() &&
            GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {

            int starCount = 0;

            if (GameDataCtx.isSinglePlayer) {
                var commandManagers = CodingGameManagerBase.Instance.GetAllInUseCommandManagers();
                if (commandManagers.Count == 1) {
                    var resultsTrialsJSON = commandManagers[0].GetEntireGameResult();
                    if (resultsTrialsJSON != null) {
                        starCount = resultsTrialsJSON.GetMaxStarCollected();
                    }
                }
            }

            LCEnum.ProgramType currentProgramType = AccountManager.Instance.LCSelectedProgramType;

            AccountManager.Instance.GetLevelManager_LC().UpdateQuestionStatusAfterCompletedQuestion(AccountManager.Instance.ChosenLevelId,
                AccountManager.Instance.ChosenChapterId,
                AccountManager.Instance.ChosenStageId,
                starCount,
                currentProgramType);
        }

        SendEntireTrialsToServerRecursive();
    }

    /// <summary>
    /// Rebuilds the payload from the first command manager's full result; the retry popups call
    /// this overload, so each retry serializes the current data.
    /// </summary>
    void SendEntireTrialsToServerRecursive() {
            CommandManagerDetails.ResultTrialsJSON jsonString = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0].GetEntireGameResult();
            SendEntireTrialsToServerRecursive(JsonUtility.ToJson(jsonString));
    }

	/// <summary>
	/// Sends the trials string by game mode. In classroom multiplayer the string is parsed into a
	/// JSON node and sent as it is; otherwise it is wrapped in an EntireTrial with user, stage,
	/// question and difficulty data plus the current timestamp.
	/// </summary>
	void SendEntireTrialsToServerRecursive(string trialsJsonString) {
        Coroutine delayLoadingCanvasCoroutine = null;

        // With a delay, the canvas only appears if the response takes longer than
        // SendEntireTrialsToleratePeriod, since both callbacks stop the coroutine.
        if (!isDelayLoadingCanvas) {
            Dallatix.Core.GameUtil.Instance.ShowLoadingCanvas(null);
        }
        else {
            delayLoadingCanvasCoroutine = StartCoroutine(ShowDelayLoadingCanvasForSendEntireTrials());
        }

		bool isGameCompleted = CodingGameManagerBase.Instance.GetIsGameFinished();
		// The difficulty is read from the result panel at send time, so a retry picks up any
		// change made in between.
		string selectedDifficultyString = GetSelectedDifficultyString(isGameCompleted);
        string completionStatus = sendEntireTrialsStatusDict[isGameCompleted];

        EntireTrial entireTrialJSON = new EntireTrial();


        SimpleJSON.JSONNode allTrialsJSONNode = new SimpleJSON.JSONNode();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom && GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer) {
            allTrialsJSONNode = SimpleJSON.JSON.Parse(trialsJsonString);
        }
        else {
			QuestionInLCStageDetails qiqgDetails = AccountManager.instance.GetLevelManager_LC().GetQuestionDetails(AccountManager.instance.ChosenLevelId,
				AccountManager.instance.ChosenChapterId,
				AccountManager.instance.ChosenStageId);

			entireTrialJSON = new EntireTrial(AccountManager.instance.UserId,
				AccountManager.instance.ChosenStageId.ToString(),
				qiqgDetails.qiqg_id,
				completionStatus,
				trialsJsonString,
				selectedDifficultyString,
				Dallatix.Core.GameUtil.ConvertDateTimeToTimestampLong(DateTime.Now));
		}
		
		// Both callbacks close over this call's coroutine handle, so each retry gets its own
		// handle.
		Action onSuccess = delegate () {
			if (delayLoadingCanvasCoroutine != null) {
				StopCoroutine(delayLoadingCanvasCoroutine);
				delayLoadingCanvasCoroutine = null;
			}

			Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

			if (sendEntireTrialsFinishedAction != null) {
				sendEntireTrialsFinishedAction();
			}
		};

		Action<AccountManager.ErrorType> errorCallback = delegate (AccountManager.ErrorType errorType) {
			if (delayLoadingCanvasCoroutine != null) {
				StopCoroutine(delayLoadingCanvasCoroutine);
				delayLoadingCanvasCoroutine = null;
			}

			Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

			// The four listed error types only hide the canvas: no popup appears and the finished
			// action is not run.
			if (errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.InvalidServerResponse && errorType != AccountManager.ErrorType.InvalidSessionId && errorType != AccountManager.ErrorType.NotAllowedToAccessData) {
				// Cleared so that retries show the loading canvas at once.
				isDelayLoadingCanvas = false;

				if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
                    // Intranet logins skip local logging and show a popup that carries the
                    // finished action.
                    if (AccountManager.instance.IsUseIntranetLogin) {
                        Debug.Log("Using intranet, do not store data to DB");
                        GameManager.PopupGeneralNetworkErrorPanel(true, false, "", sendEntireTrialsFinishedAction);
                    } else {
                        // Without intranet login a failed upload is logged locally and play
                        // continues as if it had been sent.
                        APICallHandler.Instance.AddEntireTrialLog(EntireTrialLogging.LogType.Normal, entireTrialJSON);

                        if (sendEntireTrialsFinishedAction != null) {
                            sendEntireTrialsFinishedAction();
                        }
                    }
				}
				else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
					// The first three failures (counter 0, 1 and 2) pass only the retry action to
					// the popup; from the fourth on, the popup also gets an action that resets the
					// counter and runs the finished action.
					if (crSendToServerErrorCounter < crSendToServerErrorTrial) {
						GameManager.PopupGeneralNetworkErrorPanel(false, true, SendEntireTrialsToServerRecursive);

						crSendToServerErrorCounter++;
					}
					else {
						Action yOnPressed = delegate () {
							crSendToServerErrorCounter = 0;

							if (sendEntireTrialsFinishedAction != null) {
								sendEntireTrialsFinishedAction();
							}
						};

						GameManager.PopupGeneralNetworkErrorPanel(true, true, "", yOnPressed, SendEntireTrialsToServerRecursive);
					}
				}
				else {
					GameManager.PopupGeneralNetworkErrorPanel(false, true, SendEntireTrialsToServerRecursive);
				}
			}
        };

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            if (AccountManager.instance.LCSelectedProgramType == LCEnum.ProgramType.CodingParty) {
                EntireTrialLogging.SPEventAdditionalInfo additionalInfo = new EntireTrialLogging.SPEventAdditionalInfo(GameDataConstant.codingPartyKey2019);

                // Coding Party results are always logged locally as special events; an upload to
                // the server follows only for two question ids.
                APICallHandler.Instance.AddEntireTrialLog(EntireTrialLogging.LogType.SpecialEvent, entireTrialJSON, additionalInfo);
                

                //Only send to server for the 5th and 10th question
                int questionId = AccountManager.instance.GetLevelManager_LC().GetQuestionDetails(AccountManager.instance.ChosenLevelId,
                                                                                               AccountManager.instance.ChosenChapterId,
                                                                                               AccountManager.instance.ChosenStageId).id;

                // Only these two ids sync. A failed sync still calls onSuccess, so the game moves
                // on either way.
                if (questionId == 293 || questionId == 298) {
                    Debug.Log("It is the 5th or 10th quesiton, sync data to server");

                    Action<AccountManager.ErrorType> syncErrorCallback = delegate (AccountManager.ErrorType errorType) {
                        onSuccess();
                    };

                    AccountManager.instance.TrySyncDataToServer(true, EntireTrialLogging.LogType.SpecialEvent, additionalInfo, onSuccess, syncErrorCallback);
                }
                else {
                    Debug.Log("Don't send to server for Coding Party 2019, when not 5th or 10th quesiton");
                    onSuccess();
                }

                // Sends the daily analytics event at most once per day, measured from the stored
                // time of the last send.
                TimeSpan duration = DateTime.Now - AccountManager.instance.LastSentCodingPartyGADate;
                if (duration.TotalDays >= 1) {
                    PLLogManager.instance.logEvent("Trigger", PLLog.TouchEventType.TouchEventTypeUnknown, "Coding Party", "played_question_daily", AccountManager.instance.UserId);
                    AccountManager.instance.LastSentCodingPartyGADate = DateTime.Now;
                }
            }
            else {
                // Other learning center programs upload directly and use the shared error
                // handling.
                AccountManager.instance.SendResultToServer(entireTrialJSON, onSuccess, errorCallback);
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
            if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer) {
                string questionUUID = "";

                // A question reopened from an interactive lesson uses the selected classroom
                // question's uuid; otherwise the collaboration uuid is used.
                if (GameDataCtx.InteractiveLessonReadingBook != null && GameDataCtx.InteractiveLessonReadingBook.isBackFromGame) {
                    questionUUID = GameDataCtx.SelectedClassroomQuestionDetails.uuid;
                }
                else {
                    questionUUID = GameDataCtx.CRCollabQuestionUuid;
                }

                AccountManager.instance.SendClassroomCollabResultToServer(questionUUID, isGameCompleted, allTrialsJSONNode, onSuccess, errorCallback);
            }
            else {
                AccountManager.instance.SendClassroomResultToServer(entireTrialJSON, onSuccess, errorCallback);
            }
        }
        else {
            // MERS: the plain send, whose network errors get the retry popup above.
            AccountManager.instance.SendResultToServer(entireTrialJSON, onSuccess, errorCallback);
        }
    }

    /// <summary>
    /// Same flow as SendEntireTrialsToServer, for creative space questions. The id and the player
    /// name are kept in fields, and the player name is passed to the server on every attempt.
    /// </summary>
    public void SendCreativeSpaceEntireTrialsToServer(string uniqueId, string playerName, bool isDelayLoadingCanvas, Action onFinished = null) {
        this.isDelayLoadingCanvas = isDelayLoadingCanvas;
        sendEntireTrialsFinishedAction = onFinished;

        creativeSpaceQuestionUniqueId = uniqueId;
        creativeSpacePlayerName = playerName;

        if (CodingGameManagerBase.Instance.GetIsGameFinished() &&
            GameConfig.GameMode == GameConfigEnum.GameMode.Classroom && GameDataCtx.isSinglePlayer) {
            var commandManagers = CodingGameManagerBase.Instance.GetAllInUseCommandManagers();
            if (commandManagers.Count == 1) {
                var resultsTrialsJSON = commandManagers[0].GetEntireGameResult();
                if (resultsTrialsJSON != null) {
                    resultsTrialsJSON.GetMaxStarCollected();
                }
            }
        }

        SendCreativeSpaceEntireTrialsToServerRecursive();
    }

    /// <summary>
    /// Rebuilds the payload from the first command manager on each attempt, so retries send the
    /// current data. This EntireTrial carries the selected creative space question id instead of
    /// user and stage data.
    /// </summary>
    private void SendCreativeSpaceEntireTrialsToServerRecursive() {
        CommandManagerDetails.ResultTrialsJSON jsonString = CodingGameManagerBase.Instance.GetAllInUseCommandManagers()[0].GetEntireGameResult();
        string trialsJsonString = JsonUtility.ToJson(jsonString);

        Coroutine delayLoadingCanvasCoroutine = null;

        if (!isDelayLoadingCanvas) {
            Dallatix.Core.GameUtil.Instance.ShowLoadingCanvas(null);
        }
        else {
            delayLoadingCanvasCoroutine = StartCoroutine(ShowDelayLoadingCanvasForSendEntireTrials());
        }

        bool isGameCompleted = CodingGameManagerBase.Instance.GetIsGameFinished();
        string selectedDifficultyString = GetSelectedDifficultyString(isGameCompleted);
        string completionStatus = sendEntireTrialsStatusDict[isGameCompleted];

        EntireTrial entireTrialJSON = new EntireTrial(GameDataCtx.SelectedCreativeSpaceQuestionUniqueId,
                                                      completionStatus,
                                                      trialsJsonString,
                                                      Dallatix.Core.GameUtil.ConvertDateTimeToTimestampLong(DateTime.Now));

        Action onSuccess = delegate () {
            if (delayLoadingCanvasCoroutine != null) {
                StopCoroutine(delayLoadingCanvasCoroutine);
                delayLoadingCanvasCoroutine = null;
            }

            Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

            if (sendEntireTrialsFinishedAction != null) {
                sendEntireTrialsFinishedAction();
            }
        };

        Action<AccountManager.ErrorType> errorCallback = delegate (AccountManager.ErrorType errorType) {
            if (delayLoadingCanvasCoroutine != null) {
                StopCoroutine(delayLoadingCanvasCoroutine);
                delayLoadingCanvasCoroutine = null;
            }

            Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

            if (errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.InvalidServerResponse && errorType != AccountManager.ErrorType.InvalidSessionId && errorType != AccountManager.ErrorType.NotAllowedToAccessData) {
                isDelayLoadingCanvas = false;
                // Up to three failures get a retry-only popup; after that the popup also offers an
                // action that resets the counter and runs the finished action.
                if (creativeSpaceSendToServerErrorCounter < creativeSpaceSendToServerErrorTrial) {
                    GameManager.PopupGeneralNetworkErrorPanel(false, true, SendCreativeSpaceEntireTrialsToServerRecursive);

                    creativeSpaceSendToServerErrorCounter++;
                } else {
                    Action yOnPressed = delegate () {
                        creativeSpaceSendToServerErrorCounter = 0;

                        if (sendEntireTrialsFinishedAction != null) {
                            sendEntireTrialsFinishedAction();
                        }
                    };

                    GameManager.PopupGeneralNetworkErrorPanel(true, true, "", yOnPressed, SendCreativeSpaceEntireTrialsToServerRecursive);
                }
            }
        };

        AccountManager.instance.SendCreativeSpaceQuestionResultToServer(creativeSpacePlayerName, 
                                                                        entireTrialJSON, 
                                                                        onSuccess, 
                                                                        errorCallback);
    }

    /// <summary>
    /// Shows the next question of the current chapter on the result panel when one exists. Then it
    /// runs the completion step at once, which cancels any pending ShowLoadingScreen invoke, hides
    /// the loading canvas and starts the end animation.
    /// </summary>
    void GetNextStageInfo() {
        Action completeAction = delegate () {
            CancelInvoke("ShowLoadingScreen");
            Dallatix.Core.GameUtil.instance.HideLoadingCanvas(null);
            print("finish getting next stage info");
            StartEndGameAnimation();
        };

        if (GameConfig.GameMode == GameConfigEnum.GameMode.LearningCenter) {
            LCStageDetails stageDetails = AccountManager.instance.GetLevelManager_LC().GetStageDetails(AccountManager.Instance.ChosenLevelId,
                                                                                        AccountManager.Instance.ChosenChapterId);

            if (stageDetails != null) {
                QuestionInLCStageDetails nextLevelDetails = stageDetails.GetNextQuestionByCurrentId(AccountManager.instance.ChosenStageId);

                if (nextLevelDetails != null) {
                    resultPanel.SetStageMapDetailPanel(nextLevelDetails);
                }
            }
        }

        completeAction();
    }

    /// <summary>
    /// Waits SendEntireTrialsToleratePeriod before showing the loading canvas; callers stop this
    /// coroutine when the send returns first.
    /// </summary>
    IEnumerator ShowDelayLoadingCanvasForSendEntireTrials() {
        yield return new WaitForSeconds(SendEntireTrialsToleratePeriod);
        Dallatix.Core.GameUtil.Instance.ShowLoadingCanvas(null);
    }

    public void SendCommandsToServer(string answerJSONString) {
        // Sends the answer with the elapsed time in whole milliseconds, computed the same way as
        // in GetTimeSpent.
        LCGameSocket.instance.SendCommandToServer(AccountManager.instance.ChosenStageId, (int)(timeSpent * 1000f), answerJSONString);
    }

    /// <summary>
    /// Hides the game UI and, in single-player, plays the win camera and planet animations: the
    /// level-one set when ChosenLevelKey is 1, the level-two set otherwise. Then it schedules the
    /// result panel: after 2 seconds in classroom multiplayer, 5 seconds in single-player and 1
    /// second otherwise.
    /// </summary>
    public void StartEndGameAnimation() {
        HideUICanvas();

        if (GameDataCtx.isSinglePlayer) {
            perspectiveCameraAnimator.enabled = true;
            perspectiveCameraAnimator.Play("Win_Camera_1", -1, 0);

            if (AccountManager.instance.ChosenLevelKey == 1) {
                winAnimationLevelOneEffect.Play("ClearPlanet_1", -1, 0);
                bigCrystalOneAnimator.Play("BigCrystal_WInGame", -1, 0);
            }
            else {
                winAnimationLevelTwoEffect.Play("ClearPlanet_1", -1, 0);
                bigCrystalTwoAnimator.Play("BigCrystal_WInGame2", -1, 0);
            }
        }

        if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomMultiplayer) {
            // Passes the chosen play mode, the difficulty and the elapsed seconds to the
            // collaboration result panel before it is shown.
            crCollabResultPanel.Init(AccountManager.Instance.ClassroomCollabChosenPlayMode, AccountManager.Instance.ClassroomCollabChosenDifficulty, timeSpent);
            Invoke("ShowResultPanelInvoke", 2.0f);
        }
		else {
            // RoomId is compared with the literal text null. When a room is set, the panel buttons
            // start hidden, and GetTeacherAssignedQuestions can show them later.
            if (!AccountManager.instance.RoomId.Equals("null")) {
                resultPanel.ShowPanelButtons(false);
            }
            if (GameDataCtx.isSinglePlayer) {
                Invoke("ShowResultPanelInvoke", 5.0f);
            } else {
                Invoke("ShowResultPanelInvoke", 1.0f);
            }
            
		}
    }

    public void HideUICanvas() {
        UICanvas.SetActive(false);
    }

    void ShowResultPanelInvoke() {
        ShowResultPanel(true);
    }

    /// <summary>
    /// Multiplayer classroom shows the collaboration panel. Other multiplayer modes show the result
    /// panel parent and notify the socket when the flag is true. Single-player fills the panel
    /// before opening it.
    /// </summary>
    public void ShowResultPanel(bool isSendSimulationSuccess) {
        print("AccountManager.instance.RoomId ::" + AccountManager.instance.RoomId);

        if (!GameDataCtx.isSinglePlayer) {
            if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom) {
                crCollabResultPanel.gameObject.SetActive(true);
            }
            else {
                resultPanelParent.SetActive(true);
                if (isSendSimulationSuccess) {
                    LCGameSocket.instance.CompleteSimulationSuccess();
                }
            }
        }
        else {
            SetSinglePlayerPanel();
            resultPanel.OpenResultPanel();
        }
    }

    /// <summary>
    /// Marks the account online, hides the map base, shows the loading screen and clears the saved
    /// game, then loads a scene chosen by mode. MERS multiplayer leaves the room for the level map,
    /// and MERS single-player goes to the stage map. Classroom goes by in-game mode, with no scene
    /// loaded for other modes. Every other mode goes to the learning kit if the question came from
    /// it, otherwise to the learning center level.
    /// </summary>
    public void BackToMainMenu() {
        if (!GameDataCtx.isSinglePlayer) {
            resultPanelParent.SetActive(false);
        }
        AccountManager.instance.DisconnectedStatus = AccountManager.DisconnectedStatusType.IsOnline;
        stageMapManager.ActiveBase(false);
        GeneralLoadingScreen.instance.ShowLoadingScreen();
        LCGameSocket.instance.ResetSavedGameJson();

        if (GameConfig.GameMode == GameConfigEnum.GameMode.MERS) {
            if (!GameDataCtx.isSinglePlayer) {
                LCGameSocket.instance.LeaveRoom();
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.LevelMap);
            } else {
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.StageMap);
            }
        }
        else if (GameConfig.GameMode == GameConfigEnum.GameMode.Classroom){
            if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.CreativeSpace){
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.ClassroomSelectLevel);
            }
            else if (GameDataCtx.CurrentInGameGameMode == GameDataCtx.InGameGameMode.ClassroomQuestion) {
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.InteractiveLessons);
            }
        }
        else {
            if (GameDataCtx.isOpenQuestionFromLearningKit) {
                // Cleared so the next return goes to the learning center level unless the flag is
                // set again.
                GameDataCtx.isOpenQuestionFromLearningKit = false;
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.LearningKit);
            }
            else {
                Dallatix.Core.GameUtil.Instance.LoadScene(SceneMapping.Scene.LearningCenterLevel);
            }
        }
    }

    //for LearningCenterMode, ClassroomSpaceMode
    string GetSelectedDifficultyString(bool isGameCompleted) {
        // An unfinished game always reports unknown, whatever the panel shows.
        if (!isGameCompleted) {
            return DifficultyString_Unknown;
        }

        // Ratings map 1 to easy, 2 to normal and 3 to hard; 0 and any other value give unknown.
        int difficultyRating = resultPanel.GetDifficultyValue();

        string difficultyString;

        switch (difficultyRating) {
            case 0:
                difficultyString = DifficultyString_Unknown;
                break;
            case 1:
                difficultyString = DifficultyString_Easy;
                break;
            case 2:
                difficultyString = DifficultyString_Normal;
                break;
            case 3:
                difficultyString = DifficultyString_Hard;
                break;
            default:
                difficultyString = DifficultyString_Unknown;
                break;
        }

        return difficultyString;
    }

    public void SendDifficultyToServer(Action onFinished = null) {
        // Stored before sending, since the callbacks read this field.
        sendDifficultyFinishedAction = onFinished;
        SendDifficultyToServerRecursive();
    }

    /// <summary>
    /// Recomputes the difficulty on each attempt and sends it against the stored ResultId. The
    /// loading canvas shows at once, and network-type errors retry through this method with no
    /// limit on attempts.
    /// </summary>
    void SendDifficultyToServerRecursive() {
        string selectedDifficultyString = GetSelectedDifficultyString(CodingGameManagerBase.Instance.GetIsGameFinished());

        Dallatix.Core.GameUtil.Instance.ShowLoadingCanvas(null);

        Action onSuccess = delegate () {
            Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

            if (sendDifficultyFinishedAction != null) {
                sendDifficultyFinishedAction();
            }
        };

        Action<AccountManager.ErrorType> errorCallback = delegate (AccountManager.ErrorType errorType) {
            Dallatix.Core.GameUtil.Instance.HideLoadingCanvas(null);

            if (errorType != AccountManager.ErrorType.None && errorType != AccountManager.ErrorType.InvalidServerResponse && errorType != AccountManager.ErrorType.InvalidSessionId && errorType != AccountManager.ErrorType.NotAllowedToAccessData) {
				GameManager.PopupGeneralNetworkErrorPanel(false, true, SendDifficultyToServerRecursive);
			}
        };

        AccountManager.instance.SendDifficultyToServer(AccountManager.instance.ResultId, selectedDifficultyString, onSuccess, errorCallback);
    }
}
