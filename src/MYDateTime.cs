/*
 * Gets a server timestamp from a Backtory cloud-code function named GetTime and turns it into a
 * DateTime. GetTimeBacktory sends the request in the background and reports through the success or
 * error callback. GetNISTDate starts that request and returns its local date, which starts as
 * DateTime.Now and is assigned by the success callback; its error callback does nothing. Awake
 * exposes the instance through the static myThis.
 */
using System;
using UnityEngine;
using Backtory.Core.Public;


public class MYDateTime : MonoBehaviour
{
    public static MYDateTime myThis;

    void Awake()
    {
        myThis = this;
    }

    public DateTime GetNISTDate(bool convertToLocalTime)
    {
        DateTime date = DateTime.Now;
        GetTimeBacktory(serverTime => {
            Debug.Log(serverTime);
            date = serverTime;
        }, error => {
        });
        return date;
    }

    public void GetTimeBacktory(Action<DateTime> timeResult, Action<UnityException> error)
    {


        TimeCheckRequest request = new TimeCheckRequest { };

        BacktoryCloudcode.RunInBackground<TimeCheckResponse>("GetTime",
            request,
            backtoryResponse => {
                Debug.Log("Result," + backtoryResponse.Successful + "," + backtoryResponse.Message);
                if (backtoryResponse.Successful)
                {
                    var response = backtoryResponse.Body;
                    double miladiTime = response.time;
                    // response.time is read as milliseconds since the Unix epoch, so 86,400,000
                    // adds exactly one day.
                    DateTime time = new DateTime(1970, 1, 1, 0, 0, 0, 0);
                    time = time.AddMilliseconds(miladiTime);
                    time = time.AddHours(4.5);//Iran Time
                    timeResult.Invoke(time);
                }
                else
                {
                    // The caller gets only a generic UnityException; backtoryResponse.Message is
                    // logged above, not passed on.
                    error.Invoke(new UnityException("Time Not Availble"));
                }
            }
    );
    }

    public class TimeCheckRequest
    {

    }

    public class TimeCheckResponse
    {

        /// <summary>
        /// Deserialized server timestamp in milliseconds, converted in GetTimeBacktory.
        /// </summary>
        public double time { get; set; }
    }
}
