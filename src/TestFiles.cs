/*
 * Editor tool, run from the component's context menu, that lists every file under
 * Application.dataPath, compares the list with a log of used files and writes out the difference.
 * CheckFiles calls Init, then AllFiles, which writes project-relative paths to FileLog.txt, then
 * ReadUsed, which loads UsedFiles.txt, and then SearchNotUsedFile, which writes the paths missing
 * from that log to NotUsedFiles.txt. UsedFilesLogParce prepares UsedFiles.txt by cutting each line
 * down to the text after its last space and rewriting the file. Init must run first in either
 * path, since it creates the lists and builds the log paths.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public class testFiles : MonoBehaviour
{
   
    private List<string> _filesUse;
    private List<string> _filesNotUse;

    //===========================================
    private List<string> _files;

    private string _path;
    private string _logPath;
    private string _usedLogPath;
    private string _notUsedLogPath;

    private FileInfo[] _infoFiles;

    /// <summary>
    /// Clears all three lists and builds the log file paths inside Application.dataPath, so
    /// repeated runs start empty.
    /// </summary>
    private void Init()
    {
        Debug.Log("Init Test Files...");
        _files = new List<string>();
        _filesNotUse = new List<string>();
        _filesUse = new List<string>();

        _path = Application.dataPath;
        _logPath = _path + "/FileLog.txt";
        _usedLogPath = _path + "/UsedFiles.txt";
        _notUsedLogPath = _path + "/NotUsedFiles.txt";
    }

    [ContextMenu("UsedFilesLogParce")]
    public void UsedFilesLogParce()
    {
        Init();
        ReadUsed();
        
        Debug.Log("Parce result...");

        List<string> newList = new List<string>();
        foreach (var item in _filesUse)
        {
            string s = item;
            // Keeps the text after the last space, e.g. "x y Assets/a.png" becomes "Assets/a.png";
            // a line with no space stays whole because LastIndexOf returns -1 and -1 + 1 is 0.
            s = s.Substring(s.LastIndexOf(" ") +1);
            newList.Add(s);
        }

        _filesUse = newList;

        Debug.Log("Save for log...");

        // The old file is deleted first because the writer opens in append mode; this overwrites
        // the same file that ReadUsed has just read.
        if (File.Exists(_usedLogPath))
        {
            File.Delete(_usedLogPath);
        }

        var sr = new StreamWriter(_usedLogPath, true);
        foreach (var item in _filesUse)
        {
            sr.WriteLine(item);
        }
        sr.Close();

        Debug.Log("end save.");
    }

    private void ReadUsed()
    {
        Debug.Log("Read Log for used files...");
        // Reads UsedFiles.txt one entry per line; the file must already exist, or the reader
        // throws.
        var sr = new StreamReader(_usedLogPath, true);
        string line;
        while ((line = sr.ReadLine()) != null)
        {
            _filesUse.Add(line);
        }
        sr.Close();

        Debug.Log("End read! Found " + _filesUse.Count + " files");
    }

    [ContextMenu("testFiles")]
    public void CheckFiles()
    {
        Init();
        AllFiles();
        ReadUsed();
        SearchNotUsedFile();
    }

    private void AllFiles()
    {
        var dir = new DirectoryInfo(_path);
        _infoFiles = dir.GetFiles("*.*", SearchOption.AllDirectories);
        // Sorted by size, largest first, so every log lists big files at the top.
        _infoFiles = _infoFiles.OrderByDescending(x => x.Length).ToArray();

        foreach (var n in _infoFiles)
        {
            _files.Add(n.FullName);
        }

        Debug.Log("Parce result...");

        List<string> newList = new List<string>();
        foreach (var item in _files)
        {
            // Any path containing ".meta" is skipped, so only the assets themselves are compared.
            if (!item.Contains(".meta"))
            {
                string s = item;
                // Drops the project folder prefix, then turns backslashes into
                // forward slashes so entries can match lines of the used log.
                s = s.Substring(new DirectoryInfo(_path).Parent.FullName.Length + 1);
                s = s.Replace("\\", "/");
                newList.Add(s);
            }
        }

        _files = newList;

        Debug.Log("found " + _files.Count + " files! save for log...");

        if (File.Exists(_logPath))
        {
            File.Delete(_logPath);
        }

        var sr = new StreamWriter(_logPath, true);
        foreach (var item in _files)
        {
            sr.WriteLine(item);
        }
        sr.Close();

        Debug.Log("end save.");
    }

    private void SearchNotUsedFile()
    {
        Debug.Log("Search not use file...");

        foreach (var item in _files)
        {
            // List Contains uses exact, case-sensitive string equality, so a path counts as used
            // only when it matches a log line character for character.
            if (!_filesUse.Contains(item))
            {
                _filesNotUse.Add(item);
            }
        }

        // When every file appears in the used log, an existing NotUsedFiles.txt from an earlier
        // run is left in place.
        if (_filesNotUse.Count > 0)
        {
            Debug.Log("Found " + _filesNotUse.Count + " not used files! Save for log...");

            if (File.Exists(_notUsedLogPath))
            {
                File.Delete(_notUsedLogPath);
            }

            var sr = new StreamWriter(_notUsedLogPath, true);
            foreach (var item in _filesNotUse)
            {
                sr.WriteLine(item);
            }
            sr.Close();

            Debug.Log("end save.");
        }
        else
        {
            Debug.Log("NotFound!");
        }

    }
} 
