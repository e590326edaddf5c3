/*
 * Turns CSV text into rows, each a dictionary from column name to cell text. LoadCSVFile hands the
 * first line to ParseColumnName, which fixes the column names and count. It then passes each data
 * line to ParseRowData, which keeps only rows with that many cells. GetRowCount and GetRow then
 * read the kept rows by position.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections;

public class CSVReader
{
    public CSVReader()
    {
        mDataArr = new ArrayList();
        mCloumn = 0;
    }

    public static string LoadDataFormFile(string szFile, FileAccess mode, ref long size)
    {
        using FileStream fs = new FileStream(szFile, FileMode.Open);
        return "";
    }

    public static void ParseStrings(string szString, ref ArrayList arr, char split)
    {
        string[] strs = szString.Split(split);
        foreach (string value in strs)
        {
            arr.Add(value);
        }
    }

    public bool LoadCSVFile(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        // Expects CRLF endings: "A,B\r\nx,y\r\n1,2" splits into "A,B", "\nx,y" and "\n1,2". Every
        // piece after the first starts with '\n', which the loop strips by taking element 1.
        string[] texts = text.Split('\r');

        ParseColumnName(texts[0]);

        // Starting at 2 skips the line right under the header, so data begins on the third line.
        for (int i = 2; i < texts.Length; ++i)
        {
            string[] tempTexts = texts[i].Split('\n');
            ParseRowData(tempTexts[1]);
        }

        return true;
    }

    public int GetRowCount()
    {
        return mDataArr.Count;
    }

    public Dictionary<string, string> GetRow(int iIndex)
    {
        return (Dictionary<string, string>)mDataArr[iIndex];
    }

    void ParseColumnName(string line)
    {
        ArrayList valueArr = new ArrayList();

        ParseStrings(line, ref valueArr, ',');

        mCloumn = valueArr.Count;
        mNameStr = new string[mCloumn];
        for (int i = 0; i < mCloumn; i++)
        {
            mNameStr[i] = valueArr[i].ToString();
        }
    }

    void ParseRowData(string line)
    {
        ArrayList valueArr = new ArrayList();
        ParseStrings(line, ref valueArr, ',');
        // Rows with too few or too many cells are logged and dropped rather than stored.
        if (valueArr.Count != mCloumn)
        {
            Console.WriteLine("load csv file error");
            return;
        }
        Dictionary<string, string> rowValues = new Dictionary<string, string>();

        for (int j = 0; j < mCloumn; j++)
        {
            // A column name that appears twice in the header makes Add throw.
            rowValues.Add(mNameStr[j], ((string)valueArr[j]));
        }
        mDataArr.Add(rowValues);
    }

    ArrayList mDataArr;
    int mCloumn;
    string[] mNameStr;
}
