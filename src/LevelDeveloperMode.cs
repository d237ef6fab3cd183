/*
 * Lists server questions as LevelDeveloperButton copies for a developer screen. LoadDeveloperMode
 * asks for all questions and FilterLevelList for those matching the dropdowns; both call
 * DeveloperMode, whose success callback sends the response's result value as JSON text to
 * GenerateLevelList. Start clears the developer-mode flag, which a listed button sets again when
 * launched.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelDeveloperMode : MonoBehaviour
{
    /// <summary>
    /// Target for JsonUtility, so the field names must match the JSON keys id and filename_ref.
    /// </summary>
    public class Level
    {
        public int id;
        public string filename_ref;
    }

    public GameObject allLevelsList;
    public GameObject levelButton;

    public GameObject buttonParent;

    /// <summary>
    /// Indexed by dropdown value, so option 0 maps to an empty filter and each dropdown must not
    /// have more options than its array.
    /// </summary>
    string[] levelArray = { "", "1", "2" };
    string[] stageArray = { "", "0", "1", "2", "3", "4", "5", "6" };
    public Dropdown levelDropdown;
    public Dropdown stageDropdown;
    void Start() 
    {
        GameDataCtx.isDeveloperMode = false;
    }

    public void LoadDeveloperMode() {
        DeveloperMode("", "");
    }

    public void DeveloperMode(string levelFilter, string stageFilter)
    {
            allLevelsList.SetActive(true);
            GameDataCtx.needAuthorizationHeader = true;
            System.Action<ServerResponse> OnSuccess = serverResponse =>
            {
                // A null response body is ignored, leaving the current list unchanged.
                if (serverResponse.serverResponseCode != null)
                {
                    var res = SimpleJSON.JSON.Parse(serverResponse.serverResponseCode);
                    Debug.Log(res);
                    Debug.Log("result :: " + res["result"].ToString());
                    GenerateLevelList(res["result"].ToString());
                }
            };

            System.Action<ErrorResponse> OnError = errorResponse =>
            {
                Debug.Log("Server error");
            };
            APICallHandler.Instance.GetAllQuestions(levelFilter, stageFilter, OnSuccess, OnError);
    }

    public void FilterLevelList() {
        string level = levelArray[levelDropdown.value];
        string stage = stageArray[stageDropdown.value];
        DeveloperMode(level, stage);
    }

    public void GenerateLevelList(string jsonList) {
        // Old buttons are cleared first; Destroy takes effect at frame end, so iterating the
        // children here is unaffected.
        foreach (Transform child in buttonParent.transform)
        {
            Destroy(child.gameObject);
        }

        JSONObject list = new JSONObject(jsonList);
        for (int i = 0; i < list.Count; i++)
        {
            Level level = JsonUtility.FromJson<Level>(list[i].ToString());  
        
            GameObject levelInstance = Instantiate(levelButton, buttonParent.transform);
            levelInstance.SetActive(true);
            levelInstance.transform.localScale = Vector3.one;
            levelInstance.GetComponent<LevelDeveloperButton>().SetButtonData(level.id, level.filename_ref);
        }

    }
    
    public void CloseDeveloperMode()
    {
        allLevelsList.SetActive(false);
    }
}
