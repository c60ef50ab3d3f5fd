/*
 * Runs an age gate in which three scroll selectors build a birth date. checkAgeIsOver compares
 * that date with today minus Config.m_minAge years and switches to the success or failure screen,
 * saving a pass. OnEnable does nothing once the gate is passed; otherwise it orders the selectors
 * for the current language, resets the date and fills the day and year lists with text entries
 * made from dayPrefab. Each selector change calls recalculate, and a month or year change rebuilds
 * the day list for the new month length, clamping the day if it no longer fits.
 */
using System;
using System.Globalization;
using UnityEngine;

public class UI_AgeGate : MonoBehaviour
{
	private enum dateType
	{
		DDMMYY,
		MMDDYY,
		YYMMDD
	}

	public GameObject manager;

	public UI_ScrollSelector daySelector;

	public UI_ScrollSelector monthSelector;

	public UI_ScrollSelector yearSelector;

	public UI_SwitchableScreen mySwitchableScreen;

	public UI_SwitchableScreen successScreen;

	public UI_SwitchableScreen failureScreen;

	private int currentMonth;

	private int currentDay;

	private int currentYear;

	public int numberOfYears = 100;

	public GameObject dayPrefab;

	private dateType myDateType;

	/// <summary>
	/// Created in OnEnable if not assigned; it supplies month lengths, including the extra day of
	/// February in leap years.
	/// </summary>
	public GregorianCalendar calendarObject;


	private void OnEnable()
	{
		if(Startup.s_ageGatePassed)
		{
			return;
		}

		localisation();

		if (calendarObject == null)
		{
			calendarObject = new GregorianCalendar();
		}
		// Starts on the date the selectors open on, 1 January of the current year; the year list
		// runs back numberOfYears from the current year, e.g. 100 years from 2024 gives 2024 to 1925.
		currentMonth = 1;
		currentDay = 1;
		currentYear = DateTime.Now.Year;
		// These calls must follow the three assignments above, because the day list is sized from
		// currentYear and currentMonth and the year list counts down from currentYear.
		repopulateDays(1);
		repopulateMonths();
		initializeYears();
		daySelector.refresh();
		monthSelector.refresh();
		yearSelector.refresh();
	}

	public void checkAgeIsOver()
	{
		int minAge = Singleton<Config>.Instance.m_minAge;
		// The DateTime constructor throws on an impossible date; recalculate clamps currentDay to
		// the month length so the combination stays valid.
		DateTime birthDate = new DateTime(currentYear, currentMonth, currentDay);
		DateTime dateTimeMinAge = DateTime.Now;
		// DateTime.Now carries the time of day while birthDate is at midnight, so a birth date on
		// exactly the cutoff day still compares as earlier and passes, unless the check runs
		// exactly at midnight.
		dateTimeMinAge = dateTimeMinAge.AddYears(minAge * -1);

		Debug.Log("Min Age: "+minAge + ", dateTimeMinAge: "+dateTimeMinAge);

		if (birthDate < dateTimeMinAge)
		{
			mySwitchableScreen.gameObject.SetActive(false);
			successScreen.gameObject.SetActive(true);
			Analytics.TrackAction("age_gate_passed", null);
			// Saves the pass; OnEnable returns early while Startup.s_ageGatePassed is set.
			Startup.setAgeGateState(true);
		}
		else
		{
			mySwitchableScreen.gameObject.SetActive(false);
			failureScreen.gameObject.SetActive(true);
		}
	}

	public void recalculate(UI_ScrollSelector.selectorType selectorType)
	{
		switch (selectorType)
		{
		case UI_ScrollSelector.selectorType.Day:
			currentDay = daySelector.getIntValue();
			break;
		case UI_ScrollSelector.selectorType.Month:
			// The selector index starts at 0 while months start at 1, so index 0 becomes January.
			currentMonth = monthSelector.getIndexValue() + 1;
			repopulateDays(currentMonth);
			// Clamp example: day 31 followed by a switch to a 30-day month sets the day to 30 and
			// snaps the day selector to index 29, because entry i shows day i+1.
			if (calendarObject.GetDaysInMonth(currentYear, currentMonth) < currentDay)
			{
				currentDay = calendarObject.GetDaysInMonth(currentYear, currentMonth);
				daySelector.snapToIndex(currentDay - 1);
			}
			break;
		case UI_ScrollSelector.selectorType.Year:
			// A year change only alters a month length in February: day 29 followed by a switch to
			// a non-leap year clamps the day to 28.
			currentYear = yearSelector.getIntValue();
			repopulateDays(currentMonth);
			if (calendarObject.GetDaysInMonth(currentYear, currentMonth) < currentDay)
			{
				currentDay = calendarObject.GetDaysInMonth(currentYear, currentMonth);
				daySelector.snapToIndex(currentDay - 1);
			}
			break;
		default:
			Debug.LogError("Age Gate Switch error");
			break;
		}
		Debug.Log("MONTH: " + currentMonth + ", DAY: " + currentDay + ", YEAR: " + currentYear);
	}

	public void repopulateDays(int month)
	{
		// Clears the old entries and the value list before rebuilding; the entry count comes from
		// the currentYear and currentMonth fields, so callers set those first.
		foreach (Transform item in daySelector.m_PanelScroll.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		daySelector.m_values.Clear();
		for (int i = 1; i <= calendarObject.GetDaysInMonth(currentYear, currentMonth); i++)
		{
			GameObject dayEntry = UnityEngine.Object.Instantiate(dayPrefab);
			dayEntry.transform.SetParent(daySelector.m_PanelScroll.transform);
			dayEntry.GetComponent<UnityEngine.UI.Text>().text = i.ToString();
			dayEntry.transform.localScale = Vector3.one;
			daySelector.m_values.Add(dayEntry);
		}
	}

	public void repopulateMonths()
	{
		monthSelector.repopulateValuesList();
	}

	public void initializeYears()
	{
		foreach (Transform item in yearSelector.m_PanelScroll.transform)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
		yearSelector.m_values.Clear();
		// Entry i shows currentYear - i, so the newest year comes first.
		for (int i = 0; i < numberOfYears; i++)
		{
			GameObject yearEntry = UnityEngine.Object.Instantiate(dayPrefab);
			yearEntry.transform.SetParent(yearSelector.m_PanelScroll.transform);
			yearEntry.GetComponent<UnityEngine.UI.Text>().text = (currentYear - i).ToString();
			yearEntry.transform.localScale = Vector3.one;
			yearSelector.m_values.Add(yearEntry);
		}
	}

	public void repopulateYears()
	{
		yearSelector.repopulateValuesList();
	}

	private void localisation()
	{
		// English gives month-day-year; Arabic, Hungarian and Swedish give year-month-day; every
		// other language gives day-month-year.
		switch (manager.GetComponent<LocalisationManager>().m_currentLanguage)
		{
		case SystemLanguage.English:
			myDateType = dateType.MMDDYY;
			break;
		case SystemLanguage.Arabic:
			myDateType = dateType.YYMMDD;
			break;
		case SystemLanguage.Hungarian:
			myDateType = dateType.YYMMDD;
			break;
		case SystemLanguage.Swedish:
			myDateType = dateType.YYMMDD;
			break;
		default:
			myDateType = dateType.DDMMYY;
			break;
		}
		switch (myDateType)
		{
		case dateType.DDMMYY:
			// Sibling indices set the selectors' order among their parent's children; all three
			// are rewritten only when any one of them is out of place.
			if (daySelector.transform.GetSiblingIndex() != 0 || monthSelector.transform.GetSiblingIndex() != 1 || yearSelector.transform.GetSiblingIndex() != 2)
			{
				daySelector.transform.SetSiblingIndex(0);
				monthSelector.transform.SetSiblingIndex(1);
				yearSelector.transform.SetSiblingIndex(2);
			}
			break;
		case dateType.MMDDYY:
			if (monthSelector.transform.GetSiblingIndex() != 0 || daySelector.transform.GetSiblingIndex() != 1 || yearSelector.transform.GetSiblingIndex() != 2)
			{
				monthSelector.transform.SetSiblingIndex(0);
				daySelector.transform.SetSiblingIndex(1);
				yearSelector.transform.SetSiblingIndex(2);
			}
			break;
		case dateType.YYMMDD:
			if (yearSelector.transform.GetSiblingIndex() != 0 || monthSelector.transform.GetSiblingIndex() != 1 || daySelector.transform.GetSiblingIndex() != 2)
			{
				yearSelector.transform.SetSiblingIndex(0);
				monthSelector.transform.SetSiblingIndex(1);
				daySelector.transform.SetSiblingIndex(2);
			}
			break;
		default:
			Debug.LogError("Error at Age Gate Localisation");
			break;
		}
	}
}
