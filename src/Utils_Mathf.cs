/*
 * Provides game random numbers from two queued pools of values in 1000..1999, each mapped into a
 * range by modulo. Range_Reward feeds the weighted pick in MathfOne, and Range serves other calls.
 * Also provides a frame-based smoothing lerp, an array sum and an int parse.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;

public class Utils_Mathf
{
    public static List<int> randomRet = new List<int>();
    public static List<int> randomRewardRet = new List<int>();

    static int GetRandomSeed()
    {
        byte[] bytes = new byte[4];

        RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();
        rng.GetBytes(bytes);

        return BitConverter.ToInt32(bytes, 0);
    }

    public static void ResetRange_Reward()
    {
        randomRewardRet.Clear();
        for (int i = 0; i < 200; i++)
        {
            // Unity's integer Range excludes max, so values are 1000 to 1999.
            randomRewardRet.Add(UnityEngine.Random.Range(1000, 2000));
        }
    }

    public static int Range_Reward(int min,int max)
    {
        // When fewer than 100 values remain, 200 more are added after the leftovers, which are
        // used first.
        if(randomRewardRet.Count < 100)
        {
            //重新吐一個list數字出來，把剩下的數字全push做重複利用
            for (int i = 0; i < 200; i++)
            {
                randomRewardRet.Add(UnityEngine.Random.Range(1000, 2000));
            }
        }

        // The result lies in [min, max): with min 0, max 7 and a queued value of 1503, 1503 % 7 =
        // 5. max must exceed min, because equal values divide by zero.
        int result = randomRewardRet[0] % (max - min) + min;
        randomRewardRet.RemoveAt(0);
        return result;
    }

    public static int Range(int min, int max)
    {
        // Same scheme as Range_Reward, with a smaller pool: 50 values are added once fewer than 20
        // remain.
        if (randomRet.Count < 20)
        {
            //重新吐一個list數字出來，把剩下的數字全push做重複利用
            for (int i = 0; i < 50; i++)
            {
                randomRet.Add(UnityEngine.Random.Range(1000, 2000));
            }
        }

        int result = randomRet[0] % (max - min) + min;
        randomRet.RemoveAt(0);

        return result;
    }

    public static float SmoothLerpFloat(float start, float end, float speed)
    {
        // Moves start toward end by deltaTime × speed of the gap. Example: 0 toward 10 at speed 5
        // with deltaTime 0.02 gives 1. A fraction above 1 overshoots end.
        start += (end - start) * Time.deltaTime * speed;
        return start;
    }

    //數字陣列加總
    public static int AddAll(int[] sources)
    {
        int sum = 0;
        foreach (int value in sources)
        {
            sum += value;
        }

        return sum;
    }
    //加權
    public static int MathfOne(int[] Weights)
    {
        // Example with weights {3,5,2}: total 10. A draw of 6 fails 6<3 and becomes 3, then 3<5
        // returns index 1. A total of 0 divides by zero in Range_Reward.
        int allCount = AddAll(Weights);//加總
        int ret = Range_Reward(0, allCount);
        for (int i = 0; i < Weights.Length; i++)
        {
            if (ret < Weights[i])
            {
                ret = i;
                break;
            }
            else
            {
                ret -= Weights[i];
            }
        }
        return ret;
    }

    //------轉換------
    public static int StrToInt(string str)
    {
        // Throws FormatException for non-numeric text and OverflowException for values outside
        // int.
        return int.Parse(str);
    }
}
