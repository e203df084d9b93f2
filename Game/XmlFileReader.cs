/*
 * Reads text from a URL or a local path, and converts between XML strings and objects with
 * XmlSerializer. ReadXmlFile is a coroutine: a path containing "://" is fetched with WWW, any
 * other path is read from disk, and the callback then receives the text.
 * DeserializeXmlStringStream turns that text into a T, and SerializeObjectToXmlString does the
 * reverse.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml.Serialization;
using System.Xml;
using System.Text;
using UnityEngine;

/// <summary>
/// The Xml-file reader.
/// </summary>
[ExecuteInEditMode]
public static class XmlFileReader
{
    /// <summary>
    /// The false argument turns off the byte-order mark, so the encoding writes no preamble.
    /// </summary>
    public static Encoding GetEncoding()
    {
        return new UTF8Encoding(false);
    }

    /// <summary>
    /// Must run through StartCoroutine for the web branch to wait. On either failure,
    /// OnFileNotFound runs first and OnFileRead still follows with an empty string.
    /// </summary>
    public static IEnumerator ReadXmlFile(string file, Action<string> OnFileRead, Action OnFileNotFound = null)       // Initialize level from file.
    {
        var data = "";
        if (file.Contains("://")) {
            var www = new WWW(file);
            yield return www;

            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogError(www.error);
                if (OnFileNotFound != null)
                    OnFileNotFound();
            }
            else
            {
                data = www.text;
            }
        } else {
            try {
                data = File.ReadAllText(file);
            } catch(Exception ) {
                if (OnFileNotFound != null)
                    OnFileNotFound();
            }
        }
        if (OnFileRead != null)
            OnFileRead(data);

    }


    public static T DeserializeXmlStringStream<T>(string s)
    {
        T result = default(T);
        try {
            var serializer = new XmlSerializer(typeof(T));
            // Setting XmlResolver to null keeps the reader from resolving external resources that
            // the text references.
            result = (T)serializer.Deserialize(new XmlTextReader(new StringReader(s)) { XmlResolver = null });
        } catch (FileNotFoundException) {
            Debug.LogError("Level-File not found");
        } catch (Exception ex) {
            Debug.LogError("ERROR LOADING LEVEL:");
            Debug.LogError(ex);
        }
        // Any failure is only logged and yields default(T), which is null for reference types.
        return result;
    }
    
    public static string SerializeObjectToXmlString<T>(this T toSerialize)
    {
        // Uses the runtime type rather than T, so a derived object is written with its own
        // members; a null argument throws at GetType.
        var xmlSerializer = new XmlSerializer(toSerialize.GetType());
        using(var textWriter = new StringWriter())
        {
            xmlSerializer.Serialize(textWriter, toSerialize);
            return textWriter.ToString();
        }
    }
}
