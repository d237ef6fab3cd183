/*
 * Drives one program tile. On first use it looks up the title key, default subtitle key and
 * payment type for its programType, then subscribes to language changes. UpdateDetails shows or
 * hides the tile, sets the lock and free badge, and optionally turns the subtitle into an expiry
 * display. It localizes again only when the expiry mode or date has changed. A click raises a
 * static event carrying the program type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LCEnum;
using LCRayTap;
using LCSound;

public class ProgramButtonController : MonoBehaviour
{
	/// <summary>
	/// Static, so one subscriber receives clicks from every tile and tells them apart by the
	/// ProgramType argument.
	/// </summary>
	public static event Action<ProgramType> BtnClickEvent;

    public ProgramType programType;

    private string titleStrKey;
    private string subTitleStrKey;
    private ProgramPaymentType programPaymentType;

    public Text titleText;
    public Text subTitleText;
    public Text freeTagText;
    public GameObject thumbnailLockObj;
	public GameObject freeIndicatorObject;

	/// <summary>
	/// Stays false if programType is Undefined, so Init and the unsubscribe in OnDestroy are
	/// skipped or retried as needed.
	/// </summary>
	private bool isInitialized = false;
	private bool isWithExpiryDisplay;
	private DateTime expiryDateTime;


	void Start()
    {
		this.Init();
    }

	private void OnDestroy()
	{
		if (this.isInitialized)
		{
			LanguageManager.onLangChangeEvent -= this.OnLangChanged;
		}
	}
	

	// Initialize Functions
	private void Init()
	{
		if (!this.isInitialized)
		{
			// Returning here leaves the tile uninitialized; UpdateDetails will call Init again on
			// every call and still apply visibility.
			if (this.programType == ProgramType.Undefined)
			{
				Debug.LogError("Cannot assign Undefined program type. Please check.");
				return;
			}

			// get program datails required
			this.titleStrKey = LCProgramDetails.TitleStrKeyDict[programType];
			this.subTitleStrKey = LCProgramDetails.DefaultSubtitleStrKeyDict[this.programType];
			this.programPaymentType = LCProgramDetails.ProgramPaymentTypeDict[this.programType];

			LanguageManager.onLangChangeEvent += this.OnLangChanged;
			this.OnLangChanged();

			this.isInitialized = true;
		}
	}

	public void UpdateDetails(bool isShow, bool isActivated)
	{
		this.UpdateDetails(isShow, isActivated, false, null);
	}

	public void UpdateDetails(bool isShow, bool isActivated, DateTime dateTimeToExpire)
	{
		this.UpdateDetails(isShow, isActivated, true, dateTimeToExpire);
	}

	/// <summary>
	/// Both public overloads pass willExpire explicitly; only the date-taking one passes true.
	/// </summary>
	private void UpdateDetails(bool isShow, bool isActivated, bool willExpire, DateTime? dateTimeToExpire = null)
	{
		if (!this.isInitialized)
		{
			this.Init();
		}

		bool updateLang = false;

		// A true flag without a date is treated as no expiry, so the later cast never sees null.
		if (willExpire && dateTimeToExpire == null)
		{
			willExpire = false;
		}

		// assign related variables and check whether update lang or not
		if (this.isWithExpiryDisplay != willExpire)
		{
			this.isWithExpiryDisplay = willExpire;
			updateLang = true;
		}

		if (willExpire)
		{
			// This lifted comparison between DateTime and DateTime? is true when the new date
			// differs from the cached one.
			if (this.expiryDateTime != dateTimeToExpire)
			{
				this.expiryDateTime = (DateTime)dateTimeToExpire;
				updateLang = true;
			}
		}

		// show or hide program button
		this.SetProgramBtnActive(isShow);
		// Runs on every call, changed or not, so lock and badge state always follow isActivated.
		this.SetProgramBtnActivationStatus(isActivated);

		if (updateLang)
		{
			this.OnLangChanged();
		}
	}

	private void OnLangChanged()
	{
		Dictionary<Text, string> dictWithStrKey = new Dictionary<Text, string>
		{
			{ this.titleText, this.titleStrKey },
			{ this.freeTagText, "FREE" }
		};

		Dictionary<Text, string[]> dictWithStrKeyArgsList = null;

		if (this.isWithExpiryDisplay)
		{
			// Fractional days from now; for example, an expiry 36 hours ahead gives 1.5, and a
			// past expiry gives a negative value.
			double remainingDays = (this.expiryDateTime - DateTime.Now).TotalDays;

			// Zero or fewer days shows an expired key chosen by payment type, and falls back to
			// the default subtitle for other types.
			if (remainingDays <= 0)
			{
				switch (this.programPaymentType)
				{
					case ProgramPaymentType.FreeTrial:
						dictWithStrKey.Add(this.subTitleText, "TRIAL_EXPIRED");
						break;
					case ProgramPaymentType.Subscription:
						dictWithStrKey.Add(this.subTitleText, "SUBSCRIPTION_EXPIRED");
						break;
					default:
						dictWithStrKey.Add(this.subTitleText, this.subTitleStrKey);
						break;
				}
			}
			else
			{
				// Since 'Explorers Program Subscription' will never expire in 3 years, we will show 'Expired In -'.
				if (this.programType == ProgramType.Explorer && remainingDays > (365 * 3))
				{
					// The threshold is 365*3 = 1095 days; an Explorer tile with more remaining
					// than that keeps its default subtitle.
					dictWithStrKey.Add(this.subTitleText, this.subTitleStrKey);
				}
				else
				{
					string stringDateTimeStringToDisplay;

					// The returned bool chooses between the TIME_LEFT and TIME_UNTIL keys; in both
					// cases the produced string becomes the subtitle's format argument.
					if (GameManager.TryConvertToLocalizedComparativeDateTimeDisplay(out stringDateTimeStringToDisplay,
						(DateTime)this.expiryDateTime, true, DateTime.Now, 
						GameManager.DateTimeDisplayUnit.Day,
						isSingularUnitOnly:false))
					{
						dictWithStrKey.Add(this.subTitleText, "TIME_LEFT");
					}
					else
					{
						dictWithStrKey.Add(this.subTitleText, "TIME_UNTIL");
					}

					dictWithStrKeyArgsList = new Dictionary<Text, string[]>()
					{
						{ this.subTitleText, new string[]{ stringDateTimeStringToDisplay } }
					};
				}
            }
        }
		else
		{
			dictWithStrKey.Add(this.subTitleText, this.subTitleStrKey);
		}

		// The argument dictionary is null unless a remaining-time subtitle was built.
		Singleton<LanguageManager>.Instance.SetWord(dictWithStrKey, dictWithStrKeyArgsList);
	}
	
	private void SetProgramBtnActivationStatus(bool isActivated)
	{
		this.thumbnailLockObj.SetActive(!isActivated);

		// The free badge shows only on a locked FreeTrial tile; activating the tile hides it.
		if (!isActivated && this.programPaymentType == ProgramPaymentType.FreeTrial)
		{
			this.freeIndicatorObject.SetActive(true);
		}
		else
		{
			this.freeIndicatorObject.SetActive(false);
		}
	}

	private void SetProgramBtnActive(bool isActive)
	{
		// Hiding the whole GameObject stops Start from running, which is why UpdateDetails calls
		// Init itself.
		this.gameObject.SetActive(isActive);
	}

	
	// UI Event Trigger Activity
	// DO NOT call any of these methods from script.
	// These methods belong to UI Event only.
	public void OnBtnClick()
	{
		// With no subscribers a click does nothing.
		if (BtnClickEvent != null)
		{
			BtnClickEvent(this.programType);
		}
	}
}
