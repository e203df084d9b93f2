/*
 * Checks the two readers on plain input: CfgParser's key-value lines, and XmlFileReader writing
 * and reading an XML file under DataPath, including a missing file.
 */
using System.IO;
using Xunit;

public class ReaderTests : WorldTest
{
    public class Note
    {
        public string Text;
        public int Count;
    }

    [Fact]
    public void CfgParserReadsKeyValueLines()
    {
        // Lines ending in \r\n, \r or \n all split. Spaces around '=' are trimmed, and the quotes
        // around a value are dropped.
        var cfg = new CfgParser("name = Bridge\r\ntitle=\"Two words\"\rlevels = 12\nsound = 0\nbad = x=y\nno value line\nflag = true");
        string text = "unchanged";
        int number = 7;
        bool flag = true;

        Assert.True(cfg.Get("name", ref text));
        Assert.Equal("Bridge", text);
        Assert.True(cfg.Get("title", ref text));
        Assert.Equal("Two words", text);
        Assert.True(cfg.Get("levels", ref number));
        Assert.Equal(12, number);
        // A bool is read from 0 here, while flag = true below does not parse as one.
        Assert.True(cfg.Get("sound", ref flag));
        Assert.False(flag);

        // A missing key, a line with two '=' and values that do not parse leave the value as it was.
        Assert.False(cfg.Get("missing", ref text));
        Assert.False(cfg.Get("bad", ref text));
        Assert.Equal("Two words", text);
        Assert.False(cfg.Get("name", ref number));
        Assert.False(cfg.Get("flag", ref flag));
        Assert.Equal(12, number);
        Assert.False(flag);

        // A key given again takes its later value.
        Assert.True(new CfgParser("levels = 12\nlevels = 14").Get("levels", ref number));
        Assert.Equal(14, number);
    }

    [Fact]
    public void XmlFileReaderWritesAndReadsAFileWithoutByteOrderMark()
    {
        Directory.CreateDirectory(DataPath);
        var path = Path.Combine(DataPath, "note.xml");
        // The file is written with the reader's own encoding, and its first byte being '<' shows
        // that no byte order mark is put in front.
        File.WriteAllText(path, new Note { Text = "Wood", Count = 3 }.SerializeObjectToXmlString(), XmlFileReader.GetEncoding());
        string read = null;
        var missing = false;

        var routine = XmlFileReader.ReadXmlFile(path, data => read = data, () => missing = true);
        // ReadXmlFile is an enumerator, run to its end here by MoveNext instead of as a coroutine.
        while (routine.MoveNext()) { }
        var note = XmlFileReader.DeserializeXmlStringStream<Note>(read);

        Assert.Equal((byte)'<', File.ReadAllBytes(path)[0]);
        Assert.False(missing);
        Assert.Equal("Wood", note.Text);
        Assert.Equal(3, note.Count);

        routine = XmlFileReader.ReadXmlFile(Path.Combine(DataPath, "none.xml"), data => read = data, () => missing = true);
        while (routine.MoveNext()) { }
        Assert.True(missing);
        // A missing file calls both callbacks: the missing one, and the data one with an empty
        // string, which deserializes to null.
        Assert.Equal("", read);
        Assert.Null(XmlFileReader.DeserializeXmlStringStream<Note>(read));
        Assert.Contains("Error: ERROR LOADING LEVEL:", UnityEngine.Host.Log);
    }
}
