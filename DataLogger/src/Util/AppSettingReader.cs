using System.Linq;
using System.IO;
using Newtonsoft.Json;

namespace DataLogger.Util
{
    public class AppSettingReader
    {
        string _filePath;
        FileStream _fs;
        StreamReader _sr;
        UserSettings _Setting;

        public AppSettingReader(string path)
        {
            _filePath = path;
        }

        /// <summary>
        /// Returns only the first top-level JSON object in the file; tokens before it are skipped
        /// and anything after it is never read. If the file holds no object, the result is null.
        /// </summary>
        public UserSettings ReadSetting()
        {
            // FileMode.Open throws when the settings file does not exist, so callers must handle a
            // missing file themselves.
            using (_fs = new FileStream(_filePath, FileMode.Open, FileAccess.Read))
            {
                // create a StreamReader for the FileStream
                using (_sr = new StreamReader(_fs))
                {
                    // create a JsonTextReader for the StreamReader
                    using (JsonTextReader reader = new JsonTextReader(_sr))
                    {
                        // allow the reader to read multiple valid JSON fragments from the StreamReader
                        reader.SupportMultipleContent = true;

                        // create a reusable JsonSerializer
                        JsonSerializer serializer = new JsonSerializer();

                        // read all of the content that the StreamReader can provide from its current position
                        while (reader.Read())
                        {
                             // Deserialize consumes the whole object from the current reader
                             // position, which must be at StartObject for the result to be filled.
                             if (reader.TokenType == JsonToken.StartObject)
                             {
                                _Setting = serializer.Deserialize<UserSettings>(reader);
                                // Closing here and then again through the using blocks is harmless
                                // because closing a closed stream does nothing.
                                reader.Close();
                                _sr.Close();
                                _fs.Close();

                                break;

                            }
                         }

                      }
                }
            }


            return _Setting;
           
        }

       
    }
}
