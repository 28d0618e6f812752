/*
 * Shows the demo goals level at Hard and checks its preview: three icons side by side, each
 * holding an amount label and a piece named after its goal's type.
 */
using UnityEngine;
using Xunit;

public class PreviewTests
{
    [Fact]
    public void PreviewCentresOneIconPerGoalWithItsSpawnedPieceAndTheDifficultysAmount()
    {
        var level = PreviewDemo.Goals();
        var preview = PreviewDemo.Show(level, LevelDifficulty.Hard).transform;

        // AlignIcons' summary: three icons 100 wide with a margin of 20 are centred at -120, 0 and 120.
        var centres = new[] { -120f, 0f, 120f };
        var hardAmounts = new[] { "15", "30", "8" };
        Assert.Equal(3, preview.childCount);
        for (int i = 0; i < 3; i++)
        {
            var icon = preview.GetChild(i);
            Assert.Equal(new Vector3(centres[i], 0, 0), icon.localPosition);
            // Child order matters: the label must be at index 0 and the piece at index 1, or the
            // checks below fail.
            Assert.Equal(2, icon.childCount);
            Assert.Equal(level.collectGoals[i].type.Id, icon.GetChild(1).name);
            Assert.Equal(hardAmounts[i], icon.GetChild(0).GetComponent<UILabel>().text);
        }
    }
}
