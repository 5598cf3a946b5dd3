using Xunit;

public class SaveTests {

	[Fact]
	public void SplitCutsOnlyAtTheOuterLevel() {
		Assert.Equal(new[] { "a", "[b,c]", "d" }, Ferr_JSON._Split("a,[b,c],d", ',', true));
		Assert.Equal(new[] { "\"a\"", "{\"b\":1}" }, Ferr_JSON._Split("\"a\":{\"b\":1}", ':', true));
	}
}
