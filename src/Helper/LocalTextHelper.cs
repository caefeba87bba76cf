/*
 * Writes a string to a file and reads a whole file back as UTF-8 text, both as static calls that
 * block until they finish.
 */
using System.IO;
using System.Text;
using UnityEngine;

namespace Helper
{
    public class LocalTextHelper : MonoBehaviour
    {
        /// <summary>
        /// Any existing file is overwritten because append is false, and WriteLine adds a line
        /// terminator after the text, so a later LoadText returns the text plus that terminator.
        /// </summary>
        public static void SaveText(string filePath, string text)
        {
            // 書き込みながら開く、という指定で開く
            StreamWriter sw = new StreamWriter(filePath, false);
            // 書き込む
            sw.WriteLine(text);
            // 最後は必ず、Flush() と、Close() をするように
            sw.Flush();
            sw.Close();
        }

        public static string LoadText(string filePath)
        {
            string result = string.Empty;
            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filePath);
            // Any exception while opening or reading, such as a missing file, is logged and
            // swallowed, so the caller gets an empty string it cannot tell apart from an empty
            // file.
            try
            {
                using (StreamReader streamReader = new StreamReader(fileInfo.OpenRead(), Encoding.UTF8))
                {
                    result = streamReader.ReadToEnd();  // ファイル末尾まで取得する
                }
            }
            catch (System.Exception)
            {
                Debug.LogError("File load error : " + filePath);
            }

            return result;
        }
    }
}
