/*
 * Serializes a settings object to JSON and writes it to a file, replacing any existing content.
 * SaveSetting leaves its file stream and writer open in fields, and Close releases them
 * afterwards. Any error is caught and printed to the console, including the exception thrown for a
 * null settings object.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using DataLogger.Util;

namespace DataLogger.Util
{
    public class AppSettingWritter
    {
        string _filePath;
        FileStream _fs;
        StreamWriter _sw;

        public AppSettingWritter(string path)
        {
            _filePath = path;
    }
    public void SaveSetting(UserSettings setting)
    {

            try
            {
                _fs = new FileStream(_filePath,
                FileMode.Create, FileAccess.ReadWrite);

                _sw = new StreamWriter(_fs);

                if (setting != null)
                {
                    var json = JsonConvert.SerializeObject(setting);
                    _sw.Write(json);
                    _sw.Flush();


                }

                else
                    throw new Exception("Invalid Setting");
            }
            catch (System.Exception e)
            {
                Console.WriteLine("An error occurred: '{0}'", e);
            }


        


    }

    public void Close()
    {
        _sw.Close();
        _fs.Close();

    }





    }
}
