/*
 * Drives the plugin through Host much as the game would: the static constructor loads it once,
 * with Stone and Axe registered as item prefabs next to Wood. Each test opens bins with Host.Open
 * and then checks the panel, the button it shows or a bin's inventory. Registered pieces and the
 * panel carry over from test to test, so each test asserts only on bins it opened itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class: the plugin's state is static, so it is loaded once and its tests run one by one.
public class GoodCitizenTests
{
    static GoodCitizenTests() => Host.Start(new[] { "Stone", "Axe" });

    private static void ClickShownButton() => Host.ShownButton().GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void LoadingRegistersBothBinsOnTheHammer()
    {
        var pieces = Host.HammerPieces().Select(piece => (piece.Config.Name, piece.Config.Category,
            string.Join(" ", piece.Config.Requirements.Select(r => $"{r.Item}:{r.Amount}:{r.Recover}")),
            piece.PiecePrefab.GetComponent<Container>().m_piece.m_name));
        // Assert.Equal compares the sequences in order, so the Trash Bin must be registered before
        // the Recycle Bin; the last field is the Piece name that CustomPiece copied from the
        // config, read through the Container that found that Piece in its Awake.
        Assert.Equal(new[]
        {
            ("Trash Bin", "Misc", "Iron:15:True", "Trash Bin"),
            ("Recycle Bin", "Misc", "Wood:5:True Iron:15:True BronzeNails:10:True", "Recycle Bin"),
        }, pieces);
    }

    [Fact]
    public void OpeningABinShowsItsButtonAndClosingHidesThePanel()
    {
        Host.Open("Trash Bin");
        Assert.True(Host.Panel().activeSelf);
        Assert.Equal("Trash", Host.ShownButton().name);

        // A container of another piece leaves the panel as it was, opened or closed.
        var chest = new GameObject("chest");
        ((Piece)chest.AddComponent(typeof(Piece))).m_name = "Chest";
        var chestContainer = (Container)chest.AddComponent(typeof(Container));
        chestContainer.SetInUse(true);
        chestContainer.SetInUse(false);
        // So does one that has no Piece, such as a tombstone.
        var tombstone = (Container)new GameObject("tombstone").AddComponent(typeof(Container));
        tombstone.SetInUse(true);
        tombstone.SetInUse(false);
        Assert.True(Host.Panel().activeSelf);
        Assert.Equal("Trash", Host.ShownButton().name);

        Container recycleBin = Host.Open("Recycle Bin");
        Assert.True(Host.Panel().activeSelf);
        Assert.Equal("Recycle", Host.ShownButton().name);

        recycleBin.SetInUse(false);
        Assert.False(Host.Panel().activeSelf);
    }

    [Fact]
    public void TrashEmptiesTheTrashBinOpenedLast()
    {
        Container earlier = Host.Open("Trash Bin", ("Stone", 5));
        earlier.SetInUse(false);
        Container last = Host.Open("Trash Bin", ("Stone", 20), ("Axe", 3));

        ClickShownButton();

        // Only the bin opened last is emptied: the earlier one, closed before it, keeps its single
        // entry.
        Assert.Equal(0, last.m_inventory.NrOfItems());
        Assert.Equal(new[] { ("Stone", 5) }, earlier.m_inventory.Items);
    }

    [Fact]
    public void RecycleTurnsItemsIntoAsMuchWoodAndLeavesAnEmptyBinEmpty()
    {
        Container bin = Host.Open("Recycle Bin", ("Stone", 20), ("Axe", 3));
        ClickShownButton();
        // Twenty Stone plus three Axe give 20 + 3 = 23, held as one Wood entry in place of both.
        Assert.Equal(new[] { ("Wood", 23) }, bin.m_inventory.Items);

        Container empty = Host.Open("Recycle Bin");
        ClickShownButton();
        // An empty bin gains no Wood entry at all, not even one of zero.
        Assert.Equal(0, empty.m_inventory.NrOfItems());
    }
}
