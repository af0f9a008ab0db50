/*
 * Checks the URLs built by a Repository whose constructor argument is null, so these tests call
 * only its URL builders. Results are unescaped before comparing, so encoded commas and spaces read
 * plainly.
 */
using System.Globalization;
using SLDWebBlazor.Client.Dtos;
using SLDWebBlazor.Client.Services;
using SLDWebBlazor.Client.Utils;
using SLDWebBlazor.Shared.Dtos;
using SLDWebBlazor.Shared.Utils;
using Xunit;

namespace SLDWebBlazor.Tests.Client;

/// <summary>
/// The URL rules that the server's sheet, image and report routes depend on.
/// </summary>
public class RepositoryUrlTests
{
    private readonly Repository _repo = new(null!);

    private static readonly SLDSegmentDto Segment = new()
    {
        CategoryId = 1, Sri = "00000001__", MpStart = 0.375m, MpEnd = 0.750m, Scale = 1, SheetLayoutType = "P"
    };

    private static AttributeOptionDto Attribute(int id, string layout) => new() { AttributeId = id, SheetLayoutType = layout };

    /// <summary>
    /// xUnit builds a new instance for each test, so this runs before every test. It makes decimals
    /// format with a dot, as in 0.375.
    /// </summary>
    public RepositoryUrlTests() => CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

    [Fact]
    public void SheetUrlForTheViewerAndForPrinting()
    {
        var landscape = new[] { Attribute(4, "L"), Attribute(7, "L") };
        var portrait = new[] { Attribute(1005, "P") };

        // Landscape attribute ids 4 and 7 are listed as they are, while portrait id 1005 appears
        // as patts=5.
        Assert.Equal("api/Sheet/00000001__/0.375/0.750/1/SLD?latts=4,7&patts=5",
            Uri.UnescapeDataString(_repo.GetSheetApiUrl(false, Segment, SheetLegendType.SLD, landscape, portrait, null, null)!));

        var features = new[] { new FeatureOptionDto { FeatureId = "curb" }, new FeatureOptionDto { FeatureId = "milepostvalues" } };
        var user = new UserDto { Username = "someone" };
        // The download form adds the legend, the layout type P, the feature ids and the user's
        // Uid. An empty landscape list still writes latts= with no value.
        Assert.Equal($"api/Sheet/Download/Create/00000001__/0.375/0.750/1/MMS/P?latts=&patts=5&features=curb,milepostvalues&uid={user.Uid}",
            Uri.UnescapeDataString(_repo.GetSheetApiUrl(true, Segment, SheetLegendType.MMS, [], portrait, features, user)!));

        // A missing segment gives no URL at all.
        Assert.Null(_repo.GetSheetApiUrl(false, null!, SheetLegendType.SLD, [], [], null, null));
    }

    [Fact]
    public void FeatureImageUrlFillsMissingPartsAndIsLowerCase()
    {
        var image = new CurbFeatureImageDto { Year = 2019, PhotoSri = "ABC", RdName = "Main St" };

        // Missing parts become na, or -1 for the last one, and text is lowercased: ABC becomes
        // abc, and Main St keeps its space as main st.
        Assert.Equal("api/Image/Feature/2019/abc/main st/na/na/na/na/-1", _repo.GetFeatureImageApiUrl(image));
        Assert.Equal("api/Image/Feature/Download/Create/2019/abc/main st/na/na/na/na/-1", _repo.GetFeatureCreateApiUrl(image));
        Assert.Null(_repo.GetFeatureImageApiUrl(null!));
    }

    [Fact]
    public void MileageReportUrlIsStatewideWithoutACounty()
    {
        // With no county the statewide route is used. The format enum's name goes into the query
        // unchanged.
        Assert.Equal("api/Report/StatewideMileage?format=Pdf", _repo.GetMileageReportApiUrl(null, ReportFormat.Pdf));
        Assert.Equal("api/Report/CountyMileage/Mercer?format=Excel", _repo.GetMileageReportApiUrl("Mercer", ReportFormat.Excel));
    }
}
