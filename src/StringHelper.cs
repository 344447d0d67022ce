/*
 * Static helpers for text and binary file I/O and for converting between delimited strings, arrays
 * and Unity vectors. Decimal values are kept as integers in thousandths: parsing multiplies by
 * INT2FLOAT, and formatting divides by it and rounds, so 1.5 is written as 1500 and read back as
 * 1.5. The parsing helpers return null for null or empty input, but int.Parse and float.Parse
 * throw on malformed tokens. The array-to-string helpers join with a separator and no trailing
 * one, which the parsers split apart again.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;

public class StringHelper
{
    public const float INT2FLOAT = 0.001f;

    public StringHelper()
    {

    }

    /// <summary>
    /// 加载指定的文件
    /// </summary>
    /// <param name="resName">Res name.</param>
    public static string loadText(string resName)
    {
        string result = null;

        // Any failure to open or read is logged as a warning and reported as null instead of
        // throwing.
        try
        {
            StreamReader sr = new StreamReader(resName);

            using (sr)
            {
                result = sr.ReadToEnd();
                sr.Close();
            }
        }
        catch (Exception ex)
        {
            Debug.LogWarning(("Exception when loading " + resName + ":" + ex.ToString()));
            return null;
        }
        return result;
    }
    /// <summary>
    /// 写入文本文件
    /// </summary>
    /// <param name="text">Text.</param>
    /// <param name="filePath">File path.</param>
    public static void writeText(string text, string filePath)
    {


        // Unlike the other writers this has no catch, so I/O errors reach the caller; an existing
        // file is overwritten.
        using (StreamWriter sw = new StreamWriter(filePath))
        {
            sw.Write(text);

            sw.Flush();
            sw.Close();
        }



    }

    public static string CheckFilePath(string path, string name)
    {
        // Creates the directory, including missing parents, so the folder of the returned path
        // exists.
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return Path.Combine(path, name);
    }


    public static void writeAppendLineText(string text, string filePath)
    {

        try
        {
            // Append mode creates a missing file and adds one UTF-8 line at its end; errors are
            // only logged.
            FileStream fs = new FileStream(filePath, FileMode.Append);
            StreamWriter sw = new StreamWriter(fs, Encoding.UTF8);

            sw.WriteLine(text);

            sw.Flush();
            sw.Close();
        }
        catch (Exception ex)
        {
            Debug.LogWarning(("Exception when writing " + filePath + ":\n" + ex.ToString()));
        }


    }

    public static void writeFile(byte[] datas, string filePath)
    {

        try
        {
            // Create mode truncates an existing file, so these bytes replace its contents; errors
            // are only logged.
            FileStream fs = new FileStream(filePath, FileMode.Create);

            fs.Write(datas, 0, datas.Length);

            fs.Close();
        }
        catch (Exception ex)
        {
            Debug.LogWarning(("Exception when writing " + filePath + ":\n" + ex.ToString()));
        }

    }

    /// <summary>
    /// 字符串转换为int数组
    /// </summary>
    /// <returns>The int array.</returns>
    /// <param name="values">Values.</param>
    public static int[] StringToIntArray(string values)
    {
        return StringToIntArray(values, ",");
    }

    public static int[] StringToIntArray(string values, string sp)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }
        // Empty tokens are kept, so 1,,2 hands an empty string to int.Parse, which throws.
        string[] str = values.Split(new string[] { sp }, StringSplitOptions.None);
        return Array.ConvertAll<string, int>(str, int.Parse);
    }

    //字符串转换float数组
    public static float[] StringToFloatArray(string values)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }

        // Each value is read in thousandths: 1500,250 gives {1.5, 0.25}.
        string[] str = values.Split(new char[] { ',' });
        float[] a = Array.ConvertAll<string, float>(str, float.Parse);

        for (int i = 0; i < a.Length; i++)
        {
            a[i] *= INT2FLOAT;
        }
        return a;
    }

    public static string[] StringToStringArray(string values)
    {
        return StringToStringArray(values, ",");
    }
    public static string[] StringToStringArray(string values, string sp)
    {
        if (string.IsNullOrEmpty(values))
        {
            return null;
        }

        // Empty tokens are kept: a,,b gives three items.
        return values.Split(new string[] { sp }, StringSplitOptions.None);
    }

    public static Vector3 IntArrayToVector3(int[] intArray)
    {
        // Needs at least three entries; {1000, 2000, -500} gives (1, 2, -0.5).
        return new Vector3(intArray[0] * INT2FLOAT, intArray[1] * INT2FLOAT, intArray[2] * INT2FLOAT);
    }

    public static Vector2 IntArrayToVector2(int[] intArray)
    {
        return new Vector2(intArray[0] * INT2FLOAT, intArray[1] * INT2FLOAT);
    }

    public static Vector3[] IntArrayToVector3Array(int[] intArray)
    {
        // Integer division drops leftovers: seven ints give two vectors, and the last value is
        // ignored.
        Vector3[] vectors = new Vector3[intArray.Length / 3];
        for (int i = 0; i < vectors.Length; i++)
        {
            vectors[i] = new Vector3(intArray[i * 3] * INT2FLOAT, intArray[i * 3 + 1] * INT2FLOAT, intArray[i * 3 + 2] * INT2FLOAT);
        }
        return vectors;
    }

    public static Vector2[] IntArrayToVector2Array(int[] intArray)
    {
        // Pairs entries in order; an odd final entry is ignored.
        Vector2[] vectors = new Vector2[intArray.Length / 2];
        for (int i = 0; i < vectors.Length; i++)
        {
            vectors[i] = new Vector2(intArray[i * 2] * INT2FLOAT, intArray[i * 2 + 1] * INT2FLOAT);
        }
        return vectors;
    }

    public static string Vector2ArrayToString(Vector2[] vector2Array)
    {
        string[] strArray = new string[vector2Array.Length];

        for (int i = 0; i < vector2Array.Length; i++)
        {
            strArray[i] = Vector2ToString(vector2Array[i]);
        }

        // Components are flattened into one list, e.g. (1,2) and (0.5,0) give 1000,2000,500,0,
        // which IntArrayToVector2Array reads back.
        return StringArrayToString(strArray, ",");
    }

    public static string Vector2ToString(Vector2 v2)
    {

        return float2int(v2.x) + "," + float2int(v2.y);
    }

    public static Vector2 StringToVector2(string v2)
    {
        if (string.IsNullOrEmpty(v2))
        {
            // Empty input gives the zero vector rather than null.
            return Vector2.zero;
        }
        return IntArrayToVector2(StringToIntArray(v2));
    }

    public static Vector3 StringToVector3(string v3)
    {
        if (string.IsNullOrEmpty(v3))
        {
            return Vector3.zero;
        }
        return IntArrayToVector3(StringToIntArray(v3));
    }

    public static int float2int(float f)
    {
        // Rounds to the nearest thousandth: 0.0016 becomes 2.
        return Mathf.RoundToInt(f / INT2FLOAT);
    }

    public static float string2float(string str)
    {
        float f = float.Parse(str);
        return f * INT2FLOAT;
    }
    public static string IntArrayToString(int[] arr, string sp)
    {
        string str = string.Empty;
        if (arr == null || arr.Length == 0)
        {
            return str;
        }

        // Puts a separator after all but the last element: {1,2,3} with a comma gives 1,2,3, and
        // null or empty input gives an empty string.
        for (int i = 0; i < arr.Length - 1; i++)
        {
            str += System.Convert.ToString(arr[i]) + sp;
        }
        str += System.Convert.ToString(arr[arr.Length - 1]);
        return str;
    }

    public static string FloatArrayToString(float[] arr, string sp)
    {
        string str = string.Empty;
        if (arr == null || arr.Length == 0)
        {
            return str;
        }

        for (int i = 0; i < arr.Length - 1; i++)
        {
            str += System.Convert.ToString(float2int(arr[i])) + sp;
        }
        str += System.Convert.ToString(float2int(arr[arr.Length - 1]));
        return str;
    }

    public static string StringArrayToString(string[] arr, string sp)
    {
        string str = string.Empty;

        if (arr == null || arr.Length == 0)
        {
            return str;
        }

        for (int i = 0; i < arr.Length - 1; i++)
        {
            str += arr[i] + sp;
        }
        str += arr[arr.Length - 1];
        return str;
    }

    public static float[] dupeFloatArray(float[] array)
    {
        float[] temp = new float[array.Length];
        Array.Copy(array, temp, array.Length);

        return temp;
    }

    public static int[] dupeIntArray(int[] array)
    {
        int[] temp = new int[array.Length];
        Array.Copy(array, temp, array.Length);

        return temp;
    }

    public static bool StrIsInt(string Str)
    {
        try
        {
            // Any parse failure, including null, overflow or non-numeric text, counts as not an
            // integer.
            int.Parse(Str);
            return true;
        }
        catch (System.Exception)
        {            
            return false;
        }
        

    }

    public static HashSet<int> StringToIntHashSet(string str)
    {
        if(string.IsNullOrEmpty(str))
        {
            return null;
        }

        HashSet<int> result = new HashSet<int>();

        // Duplicates collapse, so 3,3,4 gives {3, 4}; malformed tokens still throw.
        string[] items = str.Split(',');
        for(int i = 0, max = items.Length; i < max; i++)
        {
            int dVal = int.Parse(items[i]);
            if(!result.Contains(dVal))
            {
                result.Add(dVal);
            }
        }

        return result;
    }

    public static bool StringInStringArray(string[] strArray, string str)
    {
        bool flag = false;
        // Exact, case-sensitive match; a null array gives false.
        if (strArray != null)
        {
            for (int i = 0; i < strArray.Length; i++)
            {
                if (strArray[i].Equals(str))
                {
                    flag = true;
                    break;
                }
            }
        }

        return flag;
    }

    public static bool StringArrayInStringArray(string[] l_strArray, string[] r_strArray)
    {
        bool flag = false;
        if (l_strArray != null && r_strArray != null)
        {
            // True as soon as any right-hand string appears in the left array; false if either
            // array is null.
            for (int j = 0; j < r_strArray.Length; j++)
            {
                if (StringInStringArray(l_strArray, r_strArray[j]))
                {
                    flag = true;
                    break;
                }

            }
        }

        return flag;
    }

    public static string getStrSecond(int sec)
    {
        // Negative seconds are shown as zero.
        if (sec <= 0)
        {
            sec = 0;
        }

        int m = sec / 60;
        sec %= 60;
        string strM = string.Empty;
        if (m < 10)
        {
            strM = "0";
        }

        string strS = string.Empty;
        if (sec < 10)
        {
            strS = "0";
        }
        // Minutes and seconds are zero-padded to two digits, e.g. 125 gives 02 : 05; minutes above
        // 99 are shown in full.
        return strM + m + " : " + strS + sec;

    }
}
