using Xunit;

namespace Welletec.Polynom.Tools.Tests;

public class SystemToolsTests
{
    [Fact]
    public void NetworkPathToLocal_DropsTheServerWhateverItsLetterCase()
        => Assert.Equal(@"c:\data\file.txt", SystemTools.ConvertToLocalPath("srv01", @"\\SRV01\c$\data\file.txt"));
}
