/*
 * Unity component that runs two sale-reading steps on Start. It also holds private time helpers.
 * These turn a Unix-second timestamp into a local wall-clock anchor, either 22:00 or 7:30, and log
 * how many seconds remain until that anchor. Remaining time is measured against UnixTime's local
 * now.
 */
using CustomLogger;
using Facebook.Unity;
using UnityEngine;

namespace IAPSystem
{
    public class ActionsRead : MonoBehaviour
    {
        private          void Start()
        {
            ReadThematicSales();
            CheckBigSaleMoney();
        }

        private void ReadThematicSales()
        {
        }

        /// <summary>
        /// True only when timeEnded is strictly before now. A deadline equal to now gives 0 left,
        /// so it is not skipped.
        /// </summary>
        private bool CheckForSkip(int timeEnded)
        {
            int leftTime = GetLeftTime(timeEnded);
            return leftTime < 0;
        }

        /// <summary>
        /// Subtracts the second, minute and hour parts to reach midnight of the same day. For
        /// example, 14:25:10 becomes 14:25:00, then 14:00:00, then 00:00:00. Milliseconds are not
        /// touched, so any sub-second part remains.
        /// </summary>
        private System.DateTime ClearTimeFromDateTime(System.DateTime input)
        {
            int sec = input.Second;
            int min = input.Minute;
            int hours = input.Hour;
            System.DateTime localTime = input.AddSeconds(-sec);
            localTime = localTime.AddMinutes(-min);
            localTime = localTime.AddHours(-hours);
            return localTime;
        }

        /// <summary>
        /// Converts the target to seconds with the TotalSeconds extension and subtracts the local
        /// now. A target in the past gives a negative value.
        /// </summary>
        private int GetLeftTime(System.DateTime dateTime)
        {
            //Дата в секундах
            int now = UnixTime.instance.GetNowTimeLocal();
            long seconds = dateTime.TotalSeconds();
            long leftTime = seconds - now;
            return (int) leftTime;
        }

        private int GetLeftTime(int timeEnded)
        {
            //Дата в секундах
            int now = UnixTime.instance.GetNowTimeLocal();
            int leftTime = timeEnded - now;
            return leftTime;
        }

        /// <summary>
        /// timeStart is seconds since 1970, and ToLocalTime treats that unspecified DateTime as
        /// UTC. Only a local hour above 22 moves back a day before the time is pinned to 22:00. So
        /// 23:15 gives the previous day at 22:00, while 22:40 and 21:00 both give the same day at
        /// 22:00.
        /// </summary>
        private void GetFutureTime(int timeStart)
        {
            System.DateTime origin = new System.DateTime(1970, 1, 1);
            // local dt
            System.DateTime localTime = origin.AddSeconds(timeStart)
                .ToLocalTime();
            int hours = localTime.Hour;
            if (hours > futureTimeHours)
            {
                localTime = localTime.AddDays(-1d);
            }

            System.DateTime localTimeClear = ClearTimeFromDateTime(localTime);
            // The literal 22 matches futureTimeHours but is written separately, so changing the
            // constant leaves this target hour as it is.
            localTime = localTimeClear.AddHours(22);
            DebugLogger.Log(this, "futureDateTime: " + localTime);
            int futureTime = GetLeftTime(localTime);
            DebugLogger.Log(this, "leftTime: " + futureTime);
        }

        /// <summary>
        /// Дата в следующем дне в 7:30
        /// </summary>
        private void GetNowTime(int timeStart)
        {
            System.DateTime origin = new System.DateTime(1970, 1, 1);
            // local dt
            System.DateTime localTime = origin.AddSeconds(timeStart)
                .ToLocalTime();
            int hours = localTime.Hour;
            int minutes = localTime.Minute;
            // Anything later than 7:30 moves to the next day. So 08:00 targets tomorrow at 7:30,
            // and 06:00 targets today at 7:30.
            if (hours > nowTimeHours || (hours == nowTimeHours && minutes > nowTimeMinutes))
            {
                localTime = localTime.AddDays(1d);
            }

            System.DateTime localTimeClear = ClearTimeFromDateTime(localTime);
            localTime = localTimeClear.AddHours(nowTimeHours);
            localTime = localTime.AddMinutes(nowTimeMinutes);
            DebugLogger.Log(this, "nowDateTime: " + localTime);
            int nowTime = GetLeftTime(localTime);
            DebugLogger.Log(this, "leftTime: " + nowTime);
        }

        /// <summary>
        /// Uses the opposite test from GetFutureTime: any local hour below 22 moves back a day. So
        /// 10:00 targets the previous day at 22:00, and 22:30 targets the same day at 22:00.
        /// </summary>
        private void GetEndedTime(int timeEnded)
        {
            System.DateTime origin = new System.DateTime(1970, 1, 1);
            // local dt
            System.DateTime localTime = origin.AddSeconds(timeEnded)
                .ToLocalTime();
            int hours = localTime.Hour;
            if (hours < futureTimeHours)
            {
                localTime = localTime.AddDays(-1d);
            }

            System.DateTime localTimeClear = ClearTimeFromDateTime(localTime);
            localTime = localTimeClear.AddHours(22);
            DebugLogger.Log(this, "endedDateTime: " + localTime);
            int endedTime = GetLeftTime(localTime);
            DebugLogger.Log(this, "leftTime: " + endedTime);
        }

        private void CheckBigSaleMoney()
        {
        }

        /// <summary>
        /// Hour threshold used by both GetFutureTime and GetEndedTime to decide whether to shift
        /// the day.
        /// </summary>
        private const int futureTimeHours = 22;

        private const int nowTimeHours = 7;

        private const int nowTimeMinutes = 30;
    }
}
