/*
 * Counts seconds and shows them as hh:mm:ss on the Text on the same object. Start begins a
 * coroutine that ticks once a second, rolling 60 seconds into a minute and 60 minutes into an
 * hour, and writes the packed time to the static curentTime. StopTimer halts the coroutine and
 * returns minutes*100 plus seconds, while ResetTimer stops it and zeroes the display and counters
 * without restarting.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
 
public class TimerScript : MonoBehaviour {
    public Text timerText;
    public int sec = 0;
    public int min = 0;
    public int hr = 0;
 
    private string showSec;
    private string showMin;
    private string showHr;
 
    public int totalSec = 0;
    public int totalMin = 0;
    public int totalHr = 0;
 
    [SerializeField]
    public static int curentTime;
 
    void Awake() {
    }
 
    // Use this for initialization
    void Start ()
    {
        timerText = GetComponent<Text>();

        StartTimer();
    }
    //запуск счетчика
    public void StartTimer() {
        StartCoroutine("Timer");
    }
    //сброс счетчика
    public void ResetTimer() {
        Debug.Log(100);
        // StopAllCoroutines is what ends the ticking coroutine started by name.
        StopAllCoroutines();
        StopCoroutine(Timer());
        timerText.text = "00:00:00";
        sec = 0;
        min = 0;
        hr = 0;
    }
    // получение затраченного врем и остановка счетчика
    public int StopTimer() {
        StopCoroutine("Timer");

        // Hours are not included: 3 min 7 s returns 307.
        return (min * 100) + sec;
    }

    IEnumerator Timer() {
        while(true) {
            // The tick comes before the first wait, so the display reads 00:00:01 as soon as the
            // timer starts.
            sec++;
            if(sec == 60) {
                sec = 0;
                min++;
            }
            if(min == 60) {
                sec = 0;
                min = 0;
                hr++;
            }
            // Each part is padded to two digits; 7 shows as "07".
            if(sec < 10) {
                showSec = "0" + sec.ToString();
            } else {
                showSec = sec.ToString();
            }
            if(min < 10) {
                showMin = "0" + min.ToString();
            } else {
                showMin = min.ToString();
            }
            if(hr < 10) {
                showHr = "0" + hr.ToString();
            } else {
                showHr = hr.ToString();
            }
            timerText.text = showHr + ":" + showMin + ":" + showSec;

            curentTime = 10000 * hr + 100 * min + sec;

            yield return new WaitForSeconds(1);
        }
    }
}
