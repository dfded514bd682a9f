/*
 * Stores a calendar day as separate day, month and year numbers, counts whole days between two
 * such dates and formats them with English month abbreviations.
 */
using System;
using UnityEngine;

[System.Serializable]
public class GameDate
{
    public int Day;
    public int Month;
    public int Year;



    public GameDate(DateTime date)
    {
        this.Day = date.Day;
        this.Month = date.Month;
        this.Year = date.Year; 
    }

    public static int DaysBetween(GameDate dayMonthTo, GameDate dayMonthFrom)
    {
        // A null date, or one whose Year is 0 as in a never-set instance, yields -1 instead of a
        // count.
        if (dayMonthTo == null || dayMonthTo.Year == 0)
            return -1;
        if (dayMonthFrom == null || dayMonthFrom.Year == 0)
            return -1;

        DateTime dateTo = new DateTime(dayMonthTo.Year, dayMonthTo.Month, dayMonthTo.Day);
        DateTime dateFrom = new DateTime(dayMonthFrom.Year, dayMonthFrom.Month, dayMonthFrom.Day);
        // Positive when dayMonthTo is later: to the 3rd from the 1st of the same month gives 2,
        // and swapping them gives -2.
        return (dateTo - dateFrom).Days;
    }


    public string AsText
    {
        get
        {
            return string.Format("{0}-{1}-{2}",MonthText(Month), Day, Year);
        }
    }

    public string AsTextNoYear
    {
        get
        {
            // No separator: month 3 with day 5 gives "Mar5".
            return MonthText(Month) + Day;
        }
    }

    public string MonthText(int month)
    {
        switch (month)
        {
            case 1: return "Jan";
            case 2: return "Feb";
            case 3: return "Mar";
            case 4: return "Apr";
            case 5: return "May";
            case 6: return "Jun";
            case 7: return "Jul";
            case 8: return "Aug";
            case 9: return "Sep";
            case 10: return "Oct";
            case 11: return "Nov";
            case 12: return "Dec";
            // Months outside 1 to 12, such as the 0 of an unset date, give an empty string.
            default: return "";
        }
    }


 }
