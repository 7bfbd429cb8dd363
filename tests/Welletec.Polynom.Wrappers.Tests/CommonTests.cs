using Welletec.Polynom.Wrapper.Common.Extensions.Model.VirtualTreeView;

namespace Welletec.Polynom.Wrappers.Tests;

/// <summary> Comparison and tree helpers of the Common wrapper, run without a storage. </summary>
public class CommonTests
{
    private static bool Iso13399(string reference, string value) =>
        (bool)typeof(Tree).Assembly.GetType("Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common.ComparisonOperationIso13399")!
            .GetMethod("ISO13399")!.Invoke(null, [reference, value])!;

    [Fact]
    public void Iso13399_range_matches_a_value_whose_tolerance_group_lies_between_its_ends()
    {
        // Connection type, accuracy letter and four digits, then the tolerance group: 30$$ <= 35H6 <= 36$$.
        Assert.True(Iso13399("C5ABCG010030$$" + "C5ABCG020036$$", "C5ABCG012035H6"));
        Assert.True(Iso13399("C5ABCG010030$$" + "C5ABCG0200****", "C5ABCG012035H6"));
        Assert.False(Iso13399("C5ABCG010030$$" + "C5ABCG020034$$", "C5ABCG012035H6"));
    }
}
