/*
 * Tests the XML table loader both on the shipped tables and on small tables made for the test. The
 * first test adds the resource component to a new object and checks chapter, event, role and food
 * rows, plus five sets of digit sprites. The second test checks that a missing table gives null
 * and that attributes a row leaves out keep their defaults. The third test checks that writing a
 * row keeps a dot as the decimal separator under a comma culture, and that nested child elements
 * are read into an array field.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConfigTests : TestWorld
{
    [Fact]
    public void ResourceManagerLoadsEveryShippedTable()
    {
        ResourceManager resources = new GameObject("Managers").AddComponent<ResourceManager>();

        ChapterSectionConfig level = resources.GetChapterConfig(1, 3);
        Assert.Equal(new[] { 1, 2, 3 }, level.roles);
        Assert.Equal(new[] { 30, 60, 90 }, level.starScore);
        Assert.Equal(new[] { 2 }, level.events);
        Assert.Equal(4, resources.GetMaxChapter());
        Assert.Equal("第二章", resources.GetChapterNameConfig(2).name);
        // Chapters 1 to 4 have 17, 2, 2 and 2 sections, and chapter 5, past GetMaxChapter, gives
        // 0.
        Assert.Equal(new[] { 17, 2, 2, 2, 0 }, new[] { 1, 2, 3, 4, 5 }.Select(resources.GetChapterMaxSection));

        // Ids 1, 2 and 3 each come back as a different subclass; IsType checks the exact type and
        // returns the cast value for the field checks.
        var golden = Assert.IsType<GoldenPlateEventConfig>(resources.GetEventConfig(1));
        Assert.Equal(20, golden.goldenExtraScore);
        var cat = Assert.IsType<CatEventConfig>(resources.GetEventConfig(2));
        Assert.Equal(1, cat.catNumLimit);
        var fire = Assert.IsType<FireEventConfig>(resources.GetEventConfig(3));
        Assert.Equal(3, fire.clickNum_p1);
        Assert.Equal(0.05f, fire.prop);

        Assert.Equal(new[] { 1, 4, 5, 6 }, resources.GetRoleConfig(3).foods);
        Assert.Equal(20, resources.GetFoodConfig(6).score);
        // Each digit set must hold ten sprites, in order, whose names end in 0 through 9.
        foreach (var digits in new[] { resources.scoreNumSprites, resources.lvNumSprites, resources.timeNumSprites, resources.gameLvNumSprites, resources.comboNumSprites })
            Assert.Equal(Enumerable.Range(0, 10).Select(i => i.ToString()), digits.Select(s => s.name.Substring(s.name.Length - 1)));
    }

    [Fact]
    public void ReaderGivesNullForAMissingFileAndDefaultsForMissingValues()
    {
        // Runs before the data path is replaced, so the lookup goes to the shipped tables.
        Assert.Null(XmlConfigReader.ReadXmlConfigs<FoodConfig>("NoSuchTable"));

        // Each row gives only chapter, so the other members must keep their defaults: 0 for
        // numbers, an empty array for lists and an empty string for text.
        Application.dataPath = DataFolder(("Chapter", "\t<unit chapter=\"2\"/>"), ("ChapterName", "\t<unit chapter=\"1\"/>"));
        ChapterSectionConfig row = Assert.Single(XmlConfigReader.ReadXmlConfigs<ChapterSectionConfig>("Chapter"));
        Assert.Equal(2, row.chapter);
        Assert.Equal(0, row.playTime);
        Assert.Empty(row.events);

        Assert.Equal("", Assert.Single(XmlConfigReader.ReadXmlConfigs<ChapterNameConfig>("ChapterName")).name);
    }

    public class Shelf
    {
        [XmlNode(NodeName = "food")]
        public FoodConfig[] foods;
    }

    [Fact]
    public void ReaderParsesChildElementsAndWriterKeepsTheDecimalPoint()
    {
        EventConfig fire = XmlConfigReader.ReadXmlConfigs<EventConfig>("event").Single(e => e.eventId == 3);
        // The culture is swapped only around the write and then put back, so 0.05 must come out as
        // "0.05" even while the current separator is a comma.
        CultureInfo culture = CultureInfo.CurrentCulture;
        var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        comma.NumberFormat.NumberDecimalSeparator = ",";
        CultureInfo.CurrentCulture = comma;
        string written = XmlConfigReader.ToSimpleXmlNode(fire);
        CultureInfo.CurrentCulture = culture;
        Assert.Contains("prop=\"0.05\"", written);

        // The two unit rows nested in the food element must become two entries in document order,
        // with the ID attribute landing in id.
        Application.dataPath = DataFolder(("Shelf", "\t<unit><food><unit ID=\"4\" cookTime=\"2\"/><unit ID=\"6\"/></food></unit>"));
        Shelf shelf = Assert.Single(XmlConfigReader.ReadXmlConfigs<Shelf>("Shelf"));
        Assert.Equal(new[] { 4, 6 }, shelf.foods.Select(f => f.id));
        Assert.Equal(2, shelf.foods[0].cookTime);
    }
}
