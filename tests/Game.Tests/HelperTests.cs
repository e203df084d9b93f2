/*
 * Tests small helpers: command-line parsing over a fixed argument list, parsing and formatting
 * that must not follow the thread's culture, and the serializable dictionaries' indexer, which
 * adds a missing key. Tests that depend on culture switch the thread to one with a comma decimal
 * separator and restore it in a finally block.
 */
using System;
using System.Globalization;
using System.Threading;
using TordeRel;
using Xunit;
using Assert = Xunit.Assert;

public class CommandLineHelperTests : IDisposable
{
    public CommandLineHelperTests()
    {
        // The first entry is the program and is not counted; switches start with - or / and take a
        // value after = or :, and 'first' and 'second' are the only plain arguments.
        CommandLineHelper.commandLineArgs = new[]
        {
            "program", "-Name=value", "/level:3", "-fast", "first", "-ratio=0.5", "-count=abc", "-path=\"a b\"", "second"
        };
    }

    /// <summary>
    /// xUnit calls Dispose after each test, so the static argument list does not carry over into
    /// other tests.
    /// </summary>
    public void Dispose()
    {
        CommandLineHelper.commandLineArgs = null;
    }

    [Fact]
    public void SwitchesAndArgumentsAreRead()
    {
        string text = null;
        int level = 0;
        float ratio = 0;
        string argument = null;

        Assert.True(CommandLineHelper.Exists("name"));
        // Names match without regard to case, as 'name' and 'NAME' both find -Name.
        Assert.True(CommandLineHelper.GetParam("NAME", ref text));
        Assert.Equal("value", text);
        Assert.True(CommandLineHelper.GetParam("level", ref level));
        Assert.Equal(3, level);
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        var culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = comma;
        try
        {
            // Under the comma culture '0.5' still reads as 0.5, so parameters are parsed
            // independently of the thread culture.
            Assert.True(CommandLineHelper.GetParam("ratio", ref ratio));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
        Assert.Equal(0.5f, ratio);
        Assert.True(CommandLineHelper.GetParam("path", ref text));
        // The quotes around the value are removed.
        Assert.Equal("a b", text);
        Assert.Equal(2, CommandLineHelper.GetArgumentCount());
        // Argument indexes start at zero among the plain arguments, so index 1 is 'second'.
        Assert.True(CommandLineHelper.GetArgument(1, ref argument));
        Assert.Equal("second", argument);
    }

    [Fact]
    public void MissingValuesAndBadNumbersAreRefused()
    {
        string text = "unchanged";
        int count = 7;
        float ratio = 2;
        string argument = "unchanged";

        Assert.True(CommandLineHelper.Exists("fast"));
        // A switch with no value exists but has no parameter, and a failed read leaves the ref
        // value as it was.
        Assert.False(CommandLineHelper.GetParam("fast", ref text));
        Assert.Equal("unchanged", text);
        Assert.False(CommandLineHelper.Exists("missing"));
        Assert.False(CommandLineHelper.GetParam("missing", ref text));
        // 'abc' is refused both as an int and as a float, leaving count and ratio untouched.
        Assert.False(CommandLineHelper.GetParam("count", ref count));
        Assert.Equal(7, count);
        Assert.False(CommandLineHelper.GetParam("count", ref ratio));
        Assert.Equal(2f, ratio);
        Assert.False(CommandLineHelper.GetArgument(2, ref argument));
        Assert.Equal("unchanged", argument);
    }
}

public class ParseAndFormatTests
{
    [Fact]
    public void CultureNeutralParseIgnoresACommaDecimalCulture()
    {
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        comma.NumberFormat.NumberGroupSeparator = ".";
        var culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = comma;
        try
        {
            Assert.Equal(1.5f, CultureNeutralParse.Float("1.5"));
            Assert.Equal(-2.25, CultureNeutralParse.Double("-2.25"));
            Assert.Equal(42, CultureNeutralParse.Int("42"));
            // Int refuses a decimal point with FormatException.
            Assert.Throws<FormatException>(() => CultureNeutralParse.Int("4.2"));
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    [Fact]
    public void SortableUtcStringPadsAllButTheYear()
    {
        // Month, day, hour, minute and second get two digits each, while the year is written as it
        // is, with no padding below four digits.
        Assert.Equal("2020-03-05 07:04:09Z", new DateTime(2020, 3, 5, 7, 4, 9).ToSortableUtcStringFast());
        Assert.Equal("999-12-31 23:59:59Z", new DateTime(999, 12, 31, 23, 59, 59).ToSortableUtcStringFast());
    }
}

public class SerializableDictionaryTests
{
    [Fact]
    public void DictionaryAddsLooksUpReplacesAndClears()
    {
        var dictionary = new SerializableDictionary<int, string>();
        dictionary.Add(1, "one");
        dictionary[2] = "two";
        dictionary[1] = "uno";

        Assert.Equal("uno", dictionary[1]);
        Assert.Equal("two", dictionary[2]);
        Assert.False(dictionary.ContainsKey(3));
        // Reading a missing key returns the default value and also adds the key, so ContainsKey
        // turns true afterward.
        Assert.Null(dictionary[3]);
        Assert.True(dictionary.ContainsKey(3));

        dictionary.Clear();
        Assert.False(dictionary.ContainsKey(1));
    }

    [Fact]
    public void StringDictionaryAddsLooksUpReplacesAndRemoves()
    {
        var dictionary = new SerializableStringDictionary();
        dictionary.Add("a", "1");
        dictionary["b"] = "2";
        dictionary["a"] = "3";

        Assert.Equal("3", dictionary["a"]);
        Assert.Equal("2", dictionary["b"]);
        Assert.True(dictionary.Remove("a"));
        Assert.False(dictionary.ContainsKey("a"));
        // Removing a key twice returns false the second time.
        Assert.False(dictionary.Remove("a"));
        Assert.Null(dictionary["missing"]);
        Assert.True(dictionary.ContainsKey("missing"));
    }
}
