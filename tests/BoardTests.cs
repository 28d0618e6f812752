using Xunit;

public class BoardTests
{
    [Fact]
    public void Placeholder()
    {
        Assert.NotNull(new Level());
    }
}
