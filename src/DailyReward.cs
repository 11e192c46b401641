/*
 * Decides whether a daily reward is due. It fetches the current time from a web clock, compares it
 * with the date stored in PlayerPrefs, and keeps a count of consecutive days. The public
 * checkDailyReward starts the coroutine overload and, when a reward is due, spawns and configures
 * the DailyPopup prefab; its callback receives whether a reward was given. When no date is on
 * record, a check only stores the fetched date.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;

public class DailyReward : MonoBehaviour
{

    /// <summary>
    /// Shape of the clock service's JSON reply, of which only the currentDateTime string is read.
    /// </summary>
    public class DateInfo  
    {
        public string currentDateTime { get; set; }
    }
     

    public DailyPopup dailyPopup;

    // Use this for initialization
    void Start()
    {



    }
    public void checkDailyReward(System.Action<bool> onCompletion)
    {
        StartCoroutine(checkDailyReward((bool error, bool dailySuccess) =>
        {
            if (error)
            {
                // On a failed request the check is started again with an empty callback, while the
                // caller is told that no reward was given.
                checkDailyReward((bool hasDailyReward) => { });
                onCompletion.Invoke(false);
            }
            else if (dailySuccess)
            {

                DailyPopup dailyMenuPopup = Instantiate(dailyPopup, new Vector3(0, 0, 0), Quaternion.identity);
                dailyMenuPopup.configureDailyPopup();
                onCompletion.Invoke(dailySuccess);

            }
            else
            {
                onCompletion.Invoke(dailySuccess);
            }
        }));


    }
    IEnumerator checkDailyReward(System.Action<bool, bool> onCompletion)
    {

        string getTimeUrl = "http://worldclockapi.com/api/json/est/now";
        
        using (UnityWebRequest www = UnityWebRequest.Get(getTimeUrl))
        {

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                // Without an answer the clock is asked again, after a wait and not at once.
                yield return new WaitForSeconds(5f);
                onCompletion.Invoke(true, false);
            }
            else if (www.isDone)
            {
                // An empty value or "0" means no date is on record, either on the very first run
                // or after dateCompare has reset the streak.
                string date = PlayerPrefs.GetString(ConstVars.dailyRewardDate);
                string sourceJson = System.Text.Encoding.UTF8.GetString(www.downloadHandler.data);
                if (date == null || date == string.Empty || date == "0")
                {
                    saveDate(getTimeFromString(sourceJson).ToString());
                    onCompletion.Invoke(false, false);
                }
                else
                {
                    DateTime oldDate = DateTime.Parse(date);
                    DateTime currentDate = getTimeFromString(sourceJson);

                    bool success = dateCompare(oldDate, currentDate);

                    onCompletion.Invoke(false, success);

                }


            }
        }

    }


    bool dateCompare(DateTime oldDate, DateTime newDate)
    {
        // Days counts whole 24 hour periods, not calendar dates. From 22:00 one day to 08:00 the
        // next is 10 hours, giving 0 and no reward, while 23:00 to 23:30 the next day gives 1.
        TimeSpan elapsed = newDate - oldDate;
        if (elapsed.Days == 0)
        {
            //Same day
            return false;
        }
        else if (elapsed.Days == 1)
        { 
            // Only an elapsed Days of exactly 1 extends the streak, and the new time becomes the
            // stored date so the next day is measured from it.
            int lastDateConsecutiveDays = PlayerPrefs.GetInt(ConstVars.kConsecutiveDays);
            lastDateConsecutiveDays = lastDateConsecutiveDays + 1;
            PlayerPrefs.SetInt(ConstVars.kConsecutiveDays, lastDateConsecutiveDays);
    
            saveDate(newDate.ToString());
            //Consecutive play
                return true;
        }
        else if (elapsed.Days > 1)
        {
            // After a gap of two or more days the streak returns to 0 and the stored date to "0",
            // so the next check only records a fresh date.
            PlayerPrefs.SetInt(ConstVars.kConsecutiveDays, 0);

            saveDate("0");
            //Too long time
            return false;
        }
        else
        {
            //negative time
            return false;
        }


    }

    DateTime getTimeFromString(string date)
    {

        DateInfo dateInfo = JsonConvert.DeserializeObject<DateInfo>(date);
        DateTime dateTime = DateTime.Parse(dateInfo.currentDateTime);
        return dateTime;
    }



    void saveDate(string date)
    {
        PlayerPrefs.SetString(ConstVars.dailyRewardDate, date);
    }
}
