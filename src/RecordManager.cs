/*
 * Holds saved progress in memory and on disk: level best stars keyed by
 * ChapterSectionConfig.GetId, and guide completion keyed by the GuideEnum value. Both dictionaries
 * are filled once in OnAwake from the record config files and answered from memory afterwards.
 * Each change rewrites its whole file under persistentDataPath/record: record.xml for levels and
 * guide.xml for guides.
 */
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Text;
using System;

public class RecordManager : Singleton<RecordManager>
{
    //章节关卡--该关卡的记录
    private Dictionary<int, Record> records = new Dictionary<int, Record>();
    //新手引导是否完成
    private Dictionary<int, GuideRecord> guideRecords = new Dictionary<int, GuideRecord>();

    // Start is called before the first frame update
    void Start()
    {
        // The manager survives scene loads, so the dictionaries loaded once stay current.
        DontDestroyOnLoad(gameObject);
    }

    public override void OnAwake()
    {
        ReadRecords();
    }

    #region 存档-读取
    private void ReadRecords()
    {
        Record[] storedRecords = XmlConfigReader.ReadXmlConfigs<Record>("record", "record", true);
        if (storedRecords != null)
        {
            foreach (Record record in storedRecords)
            {
                // Rows with the same chapter and section collapse to one key, and the later row
                // wins.
                records[ChapterSectionConfig.GetId(record.chapter, record.section)] = record;
            }
        }

        GuideRecord[] storedGuides = XmlConfigReader.ReadXmlConfigs<GuideRecord>("record", "guide", true);
        if (storedGuides != null)
        {
            foreach (GuideRecord guide in storedGuides)
            {
                guideRecords[guide.guideId] = guide;
            }
        }
    }
    #endregion


    #region 关卡记录
    /// <summary>
    /// 得到某关卡记录
    /// </summary>
    /// <param name="chapter"></param>
    /// <param name="section"></param>
    /// <returns></returns>
    public int GetHistoryStar(int chapter, int section)
    {
        int index = ChapterSectionConfig.GetId(chapter, section);
        if (records.ContainsKey(index))
        {
            return records[index].star;
        }

        // A level with no record reports 0 stars.
        return 0;
    }
    /// <summary>
    /// 更新某关卡记录 1：保存关卡星数 2：保存至文件
    /// </summary>
    /// <param name="chapter"></param>
    /// <param name="section"></param>
    /// <param name="star"></param>
    public void GameSuccess(int chapter, int section, int star)
    {
        // Zero or negative stars are ignored and nothing is written.
        if (star <= 0)
        {
            return;
        }
        int index = ChapterSectionConfig.GetId(chapter, section);
        if (records.ContainsKey(index))
        {
            Record record = records[index];
            // Only a better score is kept: stored 2 with new 3 updates and saves, while new 2 or 1
            // returns without touching the file.
            if (record.star < star)
            {
                record.star = star;
            } 
            else
            {
                return;
                //否则不更新关卡记录
            }
        }
        else
        {
            Record record = new Record();
            record.chapter = chapter;
            record.section = section;
            record.star = star;
            records[index] = record;
        }

        // Reached only when a record was added or improved.
        SaveRecords();
    }

    #endregion

    #region 新手引导
    /// <summary>
    /// 判断是否已完成guide
    /// </summary>
    /// <param name="guideEnum"></param>
    /// <returns></returns>
    public bool IsGuideDone(GuideEnum guideEnum)
    {
        if (guideRecords.ContainsKey((int)guideEnum))
        {
            // Any done value other than 1 counts as not done, as does a missing entry.
            return guideRecords[(int)guideEnum].done == 1;
        }
        return false;
    }

    public void EndGuide(GuideEnum guideEnum)
    {
        // Ending a guide always marks it done, creating the entry on first use, then saves every
        // guide entry, not just this one.
        if (guideRecords.ContainsKey((int)guideEnum))
        {
            guideRecords[(int)guideEnum].done = 1;
        }
        else
        {
            GuideRecord guideRecord = new GuideRecord();
            guideRecord.guideId = (int)guideEnum;
            guideRecord.done = 1;
            guideRecords[(int)guideEnum] = guideRecord;

        }
        //写入文件
        StringBuilder stringBuilder = new StringBuilder();
        //添加文件头
        stringBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        stringBuilder.AppendLine("<def>");
        foreach (GuideRecord record in guideRecords.Values)
        {
            // Each entry becomes one tab-indented line inside the def root.
            stringBuilder.Append("\t").AppendLine(XmlConfigReader.ToSimpleXmlNode(record));
        }
        stringBuilder.AppendLine("</def>");
        //需要写入的目录
        String directory = Application.persistentDataPath + "/record/";
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        // FileMode.Create truncates an existing file, so the write replaces the whole set.
        FileStream fileStream = new FileStream(directory + "guide.xml", FileMode.Create, FileAccess.ReadWrite);
        StreamWriter streamWriter = new StreamWriter(fileStream);
        streamWriter.WriteLine(stringBuilder.ToString());
        // Closing the writer flushes it and closes the stream; StreamWriter's default UTF-8
        // encoding matches the header.
        streamWriter.Close();
    }

    #endregion

    /// <summary>
    /// 存储记录
    /// </summary>
    void SaveRecords()
    {
        // Serializes every level record in the same layout as the guide file, so the whole level
        // set is rewritten on each save.
        StringBuilder stringBuilder = new StringBuilder();
        //添加文件头
        stringBuilder.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
        stringBuilder.AppendLine("<def>");
        foreach (Record record in records.Values)
        {
            stringBuilder.Append("\t").AppendLine(XmlConfigReader.ToSimpleXmlNode(record));
        }
        stringBuilder.AppendLine("</def>");
        //需要写入的目录
        String directory = Application.persistentDataPath + "/record/";
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        FileStream fileStream = new FileStream(directory + "record.xml", FileMode.Create, FileAccess.ReadWrite);
        StreamWriter streamWriter = new StreamWriter(fileStream);
        streamWriter.WriteLine(stringBuilder.ToString());
        streamWriter.Close();
    }
}
