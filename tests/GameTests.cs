/*
 * Drives whole-game behaviour on the fixed map. Each test gets a fresh Scene, holds keys through
 * Input and advances Engine by whole frames, then reads transforms, tile state and UI text. Input
 * reaches the game only through Hold, and every assertion depends on the frame counts passed to
 * it, so changing a count shifts positions and bar levels. The helpers read the resource bar as
 * its x scale, where 1 is full, read a UI Text by object name, and read health as how many of
 * HealthPoint1 to HealthPoint3 are active.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine's stand-in is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance per test, so each test starts from a newly constructed map
    /// scene.
    /// </summary>
    private readonly Scene scene = new Scene(Scene.Map);

    /// <summary>
    /// Sets the held keys, then advances the given number of frames. Called with no keys, it passes
    /// an empty set, and the tests use that as a frame with nothing pressed.
    /// </summary>
    private static void Hold(int frames, params KeyCode[] keys)
    {
        Input.Hold(keys);
        Engine.Run(frames);
    }

    private float Bar => scene.resourceBar.transform.localScale.x;

    private static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>
    /// Counts the active children HealthPoint1 to HealthPoint3, so it can only read 0 to 3.
    /// </summary>
    private int HealthShown => Enumerable.Range(1, 3).Count(i => scene.healthUI.transform.Find("HealthPoint" + i).gameObject.activeSelf);

    [Fact]
    public void KoalaMovesFacingWhereItGoesWithinTheBounds()
    {
        Transform koala = scene.koala.transform;
        // D alone faces east, at 90 degrees. W with LeftArrow moves one unit on each axis and
        // faces 315.
        Hold(10, KeyCode.D);
        Assert.Equal(8f, koala.position.x, 3);
        Assert.Equal(90f, koala.eulerAngles.y, 3);
        Hold(10, KeyCode.W, KeyCode.LeftArrow);
        Assert.Equal(7f, koala.position.x, 3);
        Assert.Equal(8f, koala.position.z, 3);
        Assert.Equal(315f, koala.eulerAngles.y, 3);
        // Opposing keys cancel each other, so x stays 7 and z stays 8.
        Hold(10, KeyCode.A, KeyCode.D, KeyCode.S, KeyCode.UpArrow);
        Assert.Equal(7f, koala.position.x, 3);
        Assert.Equal(8f, koala.position.z, 3);
        // A long diagonal hold to the south-west stops at 1 on both axes and faces 225 degrees.
        Hold(100, KeyCode.DownArrow, KeyCode.A);
        Assert.Equal(1f, koala.position.x);
        Assert.Equal(1f, koala.position.z);
        Assert.Equal(225f, koala.eulerAngles.y, 3);
        // Placed near the far corner, 30 frames to the north-east clamp at x 296 and z 294.
        koala.position = new Vector3(295f, 0f, 293f);
        Hold(30, KeyCode.RightArrow, KeyCode.W);
        Assert.Equal(296f, koala.position.x);
        Assert.Equal(294f, koala.position.z);
    }

    [Fact]
    public void GatheringFillsTheBarWithOneKindUpToTwenty()
    {
        // Five frames of E give 0.25, which is 0.05 per frame, and show the water icon. Thirty
        // frames of Mouse1 then cap the bar at 1.
        Hold(5, KeyCode.E);
        Assert.Equal(0.25f, Bar);
        Assert.True(scene.waterIcon.activeSelf);
        Assert.False(scene.normalIcon.activeSelf);
        Hold(30, KeyCode.Mouse1);
        Assert.Equal(1f, Bar);

        // Turning east faces an adult plant: seeds empty the water out first.
        Hold(1, KeyCode.D);
        // Two frames of gathering seeds leave 0.1 and switch both the icon and the bar colour.
        Hold(2, KeyCode.E);
        Assert.Equal(0.1f, Bar);
        Assert.True(scene.planterIcon.activeSelf);
        Assert.False(scene.waterIcon.activeSelf);
        Assert.Equal((Color)new Color32(86, 176, 97, 255), scene.resourceBar.GetComponent<Image>().color);

        // A sapling, and sand to the north-east, give nothing.
        scene.tiles[4, 3].Unpack(300000000L);
        // The first E faces the sapling. The koala then walks north-east, faces sand and tries
        // again, and the bar keeps its 0.1.
        Hold(2, KeyCode.E);
        Hold(10, KeyCode.W, KeyCode.D);
        Hold(2, KeyCode.E);
        Assert.IsType<Sand>(scene.koala.interactBox.GetLastCollidedTile());
        Assert.Equal(0.1f, Bar);
    }

    [Fact]
    public void UsingPutsOutFireWithWaterAndPlantsSeedsOnDirt()
    {
        ITile fire = scene.tiles[5, 3];
        // One frame of E gathers 0.05 of water. After walking east, one use on the burning tile at
        // [5, 3] leaves the bar at 0.
        Hold(1, KeyCode.E);
        Hold(20, KeyCode.D);
        Hold(1, KeyCode.Space);
        Assert.False(fire.onFire);
        Assert.Equal(0f, Bar);

        // An empty bar does nothing.
        fire.Ignite();
        // A frame with no keys comes between the ignite and the Mouse0 press, which then finds the
        // bar at 0.
        Hold(1);
        Hold(1, KeyCode.Mouse0);
        Assert.True(fire.onFire);

        fire.Extinguish();
        // Two frames of E give seeds at 0.1. Walking west and then turning south faces the dirt at
        // [3, 2].
        Hold(2, KeyCode.E);
        Hold(20, KeyCode.A);
        Hold(1, KeyCode.S);
        ITile dirt = scene.tiles[3, 2];

        // Burning dirt takes no seed and costs none.
        dirt.Ignite();
        Hold(1, KeyCode.Space);
        Assert.Equal(ITile.PlantGrowthState.DIRT, dirt.plantGrowth);
        Assert.Equal(0.1f, Bar);
        dirt.Extinguish();
        Hold(1);

        // Across the two presses the bar falls by only 0.05, and the dirt becomes a sapling plant.
        Hold(1, KeyCode.Space);
        Hold(1, KeyCode.Space);
        Assert.Equal(ITile.PlantGrowthState.SAPLING, dirt.plantGrowth);
        Assert.Equal(ITile.TileType.PLANT, dirt.tileType);
        Assert.Equal(0.05f, Bar);
    }

    [Fact]
    public void HealthShowsItsPointsAndZeroEndsTheGame()
    {
        // After 120 frames the HUD shows three seconds and three points, and the end texts below
        // repeat those values.
        Engine.Run(120);
        // Healing at three points stays at three.
        scene.koala.HealPlayer();
        Assert.Equal(3, HealthShown);
        scene.koala.HurtPlayer();
        Assert.Equal(2, HealthShown);
        scene.koala.HealPlayer();
        Assert.Equal(3, HealthShown);
        scene.koala.HurtPlayer();
        scene.koala.HurtPlayer();
        Assert.Equal(1, HealthShown);
        Assert.False(scene.endPanel.activeSelf);
        // Reaching zero opens the end panel, stops the music and copies the HUD's time and points.
        scene.koala.HurtPlayer();
        Assert.True(scene.endPanel.activeSelf);
        Assert.Equal("GAME OVER", Text("MainEndText"));
        Assert.Equal("TIME: 3", Text("EndTimeText"));
        Assert.Equal("POINTS: 3", Text("EndPointsText"));
        Assert.False(scene.music.isPlaying);
    }

    [Fact]
    public void HudCountsEachSecondAndShowsTheNormalIconForAnythingElse()
    {
        Engine.Run(120);
        Assert.Equal("TIME: 3", Text("TimeText"));
        Assert.Equal("POINTS: 3", Text("PointsText"));
        Assert.Equal("MULTIPLIER: 1", Text("PointsPerSecText"));
        // After Planter and then Normal, only the normal icon stays active.
        scene.ui.setResourceIcon("Planter");
        scene.ui.setResourceIcon("Normal");
        Assert.True(scene.normalIcon.activeSelf);
        Assert.False(scene.planterIcon.activeSelf);
    }

    [Fact]
    public void FireBarFollowsTheBurningShareAndAFullBarLoses()
    {
        // The bar's x scale is checked in 47ths, and 47 equals the 41 plant and 6 dirt tiles
        // asserted on the next line. At start it reads 5/47.
        Transform fireBar = GameObject.Find("FireProgressBar").transform;
        Engine.Run(1);
        Assert.Equal(5f / 47f, fireBar.localScale.x, 4);
        Assert.Equal((1, 41, 6), (scene.settings.fireTileCount, scene.settings.plantTileCount, scene.settings.dirtTileCount));
        // Nine plants are set burning, and 50 frames then push the scale to 50/47, past 1, which
        // ends the game as a loss.
        foreach (ITile tile in scene.tiles.Cast<ITile>().Where(t => t is Plant).Take(9))
        {
            tile.Ignite();
        }
        Engine.Run(50);
        Assert.Equal(50f / 47f, fireBar.localScale.x, 4);
        Assert.True(scene.endPanel.activeSelf);
        Assert.Equal("GAME OVER", Text("MainEndText"));
        Assert.False(scene.music.isPlaying);
    }

    [Fact]
    public void NoFireAfterTenSecondsWins()
    {
        // With the map's only fire out, 540 frames still leave the game running and 20 more end
        // it.
        scene.tiles[5, 3].Extinguish();
        Engine.Run(540);
        Assert.False(scene.endPanel.activeSelf);
        Engine.Run(20);
        Assert.Equal("CONGRATULATIONS", Text("MainEndText"));
        Assert.Equal("TIME: 12", Text("EndTimeText"));
        // The end text shows 1000 more points than GetPoints returns: 1012 against 12.
        Assert.Equal("POINTS: 1012", Text("EndPointsText"));
        Assert.Equal(12, scene.ui.GetPoints());
    }
}
