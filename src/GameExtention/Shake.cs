/*
 * Detects phone shakes from the accelerometer, keeping all its state in static fields shared by
 * every caller. Init resets the thresholds and counters, and Update is then called once per frame.
 * Update subtracts a slowly tracked average from the raw reading and counts each entry into a left
 * or right peak on the y axis. Once the device stays quiet longer than EndCountTime, it reports
 * the burst through ShakeDir and ShakeCount and returns true.
 */
using UnityEngine;

namespace GameExtention
{
    /// <summary>
    /// スマホが振られたかどうか判定する
    /// </summary>
    public class Shake
    {
        #region 変数

        //振り幅の平均化
        static Vector3 avrgAcc = Vector3.zero;

        //加速した時間
        public static float AverageTime { get; set; } //加速時間

        //加速力
        public static float PeakLevel { get; set; } //加速力

        //判定をやめる時間
        public static float EndCountTime { get; set; }

        //振った方向
        public static int ShakeDir { get; set; }

        //振った回数
        public static int ShakeCount { get; set; }

        static int countPos = 0, countNeg = 0;
        static int lastPeak = 0;
        static int firstPeak = 0;
        static bool counting = false;
        static float timer = 0;

        #endregion

        /// <summary>
        /// シェイク値とか初期化
        /// </summary>
        /// <param name="endcount_tiem">判定をやめる時間</param>
        /// <param name="average_time">加速した時間</param>
        /// <param name="peaklevel">加速力</param>
        public static void Init(float endcount_tiem = 0.0f, float average_time = 0.5f, float peaklevel = 0.6f)
        {
            AverageTime = average_time;
            PeakLevel = peaklevel;
            EndCountTime = endcount_tiem;

            ShakeDir = 0;
            ShakeCount = 0;

            avrgAcc = Vector3.zero;
            countPos = 0;
            countNeg = 0;
            lastPeak = 0;
            firstPeak = 0;

            counting = false;
            timer = 0;
        }

        /// <summary>
        /// 振られた回数を取得
        /// </summary>
        public static bool Update()
        {
            Vector3 acceleration = Input.acceleration;

            // Low-pass average: with AverageTime 0.5 at 60 frames per second the blend factor is
            // about 0.008. The average therefore lags, and subtracting it leaves only quick
            // movements.
            avrgAcc = Vector3.Lerp(avrgAcc, acceleration, AverageTime * Time.deltaTime);
            acceleration -= avrgAcc;

            int curAccX = 0; // center		
                             //screen.orientation = PORTRAIT
            if (acceleration.y > PeakLevel)	// RIGHT
                curAccX = 1;
            if (acceleration.y < -PeakLevel)	// LEFT 
                curAccX = -1;

            // Only a change of peak state counts, so holding past the threshold for several frames
            // counts once; quiet frames go on to the timer below.
            if (curAccX == lastPeak && curAccX != 0)
                return false;

            // Quiet frames set lastPeak to 0, so the next peak in the same direction counts again.
            lastPeak = curAccX;

            if (curAccX != 0)
            {
                // Any peak restarts the quiet timer, so a burst ends only after an unbroken quiet
                // span.
                timer = 0;
                if (curAccX > 0)
                    countPos++;
                else
                    countNeg++;

                if (!counting)
                {
                    counting = true;
                    firstPeak = curAccX;
                }
            }
            else if (counting)
            {
                timer += Time.deltaTime;
                if (timer > EndCountTime)
                {
                    counting = false;

                    // Example: peaks right, left, right, then a long enough quiet span, give
                    // ShakeDir 1 and ShakeCount 2, the larger of the two side counts.
                    ShakeDir = firstPeak;

                    if (countPos > countNeg)
                        ShakeCount = countPos;
                    else
                        ShakeCount = countNeg;

                    countPos = 0;
                    countNeg = 0;
                    return true;
                }
            }
            return false;
        }
    }
}
