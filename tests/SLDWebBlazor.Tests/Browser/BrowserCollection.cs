using Xunit;

namespace SLDWebBlazor.Tests.Browser;

/// <summary>
/// The browser tests share one stub server process and one browser, so they run one at a time.
/// </summary>
[CollectionDefinition(nameof(BrowserFixture))]
public sealed class BrowserCollection : ICollectionFixture<BrowserFixture>
{
}
