/*
 * Tests Square from PendingDelete on its own, without a map. Each square is built from a packed
 * long and wakes into its contents, and a fresh MapSettings sets flammability and resource
 * timings. The constructor resets Engine before each test, then creates the MapSettings that the
 * squares respond to.
 */
using System;
using PendingDelete;
using UnityEngine;
using Xunit;

public class SquareTests
{
    private readonly MapSettings settings;

    public SquareTests()
    {
        Engine.Reset();
        settings = new GameObject("MapSettings").AddComponent<MapSettings>();
    }

    /// <summary>
    /// A square that generates from its packed value when it wakes, as a saved scene holds it.
    /// </summary>
    private static Square NewSquare(long value, params Type[] more)
    {
        GameObject g = new GameObject("Square " + value);
        // The object stays inactive until every field and extra component is set, so the wake that
        // runs on activation sees the final value.
        g.SetActive(false);
        Square square = g.AddComponent<Square>();
        square.generateFromValue = true;
        square.value = value;
        // Extra components are added before activation, so they wake together with the square.
        foreach (Type t in more)
        {
            g.AddComponent(t);
        }
        g.SetActive(true);
        return square;
    }

    [Fact]
    public void FromValAndToValRoundTrip()
    {
        // Adult, 50 s old, a lifetime of twice plantLifetime, just harvested.
        foreach (long value in new[] { 0L, 1399000050L })
        {
            // ToVal must give back exactly the long the square was built from.
            Assert.Equal(value, Square.ToVal(NewSquare(value)));
        }
    }

    [Fact]
    public void BurningSquareSpreadsFireToFlammableNeighboursOnly()
    {
        // Flammability 1 lets the plant catch within two frames.
        settings.plantFlammability = 1f;
        Square fire = NewSquare(1300100030L), plant = NewSquare(1300000030L), sand = NewSquare(0L), water = NewSquare(100000000L);
        // A type digit above 3 leaves the square without contents, which never catches.
        Square unknown = NewSquare(400000000L);
        // The burning square gets four neighbours, and only the plant may catch.
        fire.neighbors.AddRange(new[] { unknown, plant, sand, water });
        int ignited = 0, extinguished = 0;
        plant.onIgnited.AddListener(() => ignited++);
        plant.onExtinguished.AddListener(() => extinguished++);
        Engine.Run(2);
        Assert.True(plant.onFire);
        Assert.False(sand.onFire);
        Assert.False(water.onFire);
        Assert.Null(unknown.contents);
        Assert.Equal(1, ignited);
        // A second Extinguish on an unburnt square raises no event, so the count stays 1.
        plant.Extinguish();
        plant.Extinguish();
        Assert.Equal(1, extinguished);
    }

    [Fact]
    public void ResourcesAreHarvestedAndComeBackAfterTheirReplacementTime()
    {
        // With replacement times of 1 and 2, 60 frames after the first harvest bring water back
        // but not seeds, and 50 more frames bring the seeds back.
        settings.waterReplacementTime = 1f;
        settings.seedReplacementTime = 2f;
        Square water = NewSquare(100000000L), plant = NewSquare(1399000050L);
        Engine.Run(1);
        Assert.True(water.GetResource(out Square.ResourceType type, out int count));
        Assert.Equal((Square.ResourceType.WATER, settings.waterCount), (type, count));
        Assert.False(water.GetResource(out _, out _));
        // A just-harvested plant refuses to give seeds but still reports SEEDS as its type.
        Assert.False(plant.GetResource(out type, out _));
        Assert.Equal(Square.ResourceType.SEEDS, type);
        Engine.Run(60);
        Assert.True(water.GetResource(out _, out _));
        Assert.False(plant.GetResource(out _, out _));
        Engine.Run(50);
        Assert.True(plant.GetResource(out _, out count));
        Assert.Equal(settings.seedCount, count);
    }

    [Fact]
    public void DebugSquareSpritesTintByContent()
    {
        // Each square gets a SpriteRenderer and DebugSquareSprites before it wakes.
        Type[] sprite = { typeof(SpriteRenderer), typeof(DebugSquareSprites) };
        SpriteRenderer sand = NewSquare(0L, sprite).GetComponent<SpriteRenderer>();
        SpriteRenderer fire = NewSquare(1300100030L, sprite).GetComponent<SpriteRenderer>();
        SpriteRenderer adult = NewSquare(1300000030L, sprite).GetComponent<SpriteRenderer>();
        Square water = NewSquare(100000000L, sprite);
        Engine.Run(1);
        Assert.Equal(new Color(0.92f, 0.80f, 0.50f), sand.color);
        Assert.Equal(Color.red, fire.color);
        Assert.Equal(new Color(0.13f, 1.00f, 0.55f), adult.color);
        Assert.Equal(Color.blue, water.GetComponent<SpriteRenderer>().color);
        // After one frame the water square's DebugSquareSprites is gone, and its sprite is left
        // tinted blue.
        Assert.Null(water.GetComponent<DebugSquareSprites>());
    }
}
