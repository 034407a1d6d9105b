/*
 * Checks tile behaviour on the fixed map and on a hand-built rain object. It covers plant growth
 * over time, burning down and spreading, extinguishing a dying plant, unpacking a tile from its
 * packed long, and the rain's light fade and turning. Each test gets its own Scene.
 * Rain.currentDirection is static and so shared across tests, and the assembly-wide serial setting
 * keeps those tests from overlapping.
 */
using UnityEngine;
using Xunit;

public class MapTests
{
    private readonly Scene scene = new Scene(Scene.Map);

    [Fact]
    public void PlantsGrowSaplingAdultOldOverTheirLifetime()
    {
        scene.tiles[5, 3].Extinguish();
        // With the map's fire out and a lifetime of 3, 52 frames take the sapling to adult and 52
        // more take it to old. Old is final: 200 further frames leave it old.
        scene.settings.plantLifetime = 3f;
        ITile sapling = scene.tiles[6, 2];
        Assert.Equal(ITile.PlantGrowthState.SAPLING, sapling.plantGrowth);
        Engine.Run(52);
        Assert.Equal(ITile.PlantGrowthState.ADULT, sapling.plantGrowth);
        Engine.Run(52);
        Assert.Equal(ITile.PlantGrowthState.OLD, sapling.plantGrowth);
        Engine.Run(200);
        Assert.Equal(ITile.PlantGrowthState.OLD, sapling.plantGrowth);
    }

    [Fact]
    public void BurningPlantsBurnDownAndSpreadButSandAndWaterNeverCatch()
    {
        Plant fire = (Plant)scene.tiles[5, 3];
        // At burnDownRate 1, the burning adult reaches dying in 52 frames and dirt in 52 more. It
        // is still on fire as dirt, and by then every neighbour burns.
        fire.burnDownRate = 1f;
        scene.settings.ignitionFrequency = 0f;
        Engine.Run(52);
        Assert.Equal(ITile.PlantGrowthState.DYING, fire.plantGrowth);
        Engine.Run(52);
        Assert.Equal(ITile.PlantGrowthState.DIRT, fire.plantGrowth);
        Assert.Equal(ITile.TileType.PLANT_DIRT, fire.tileType);
        Assert.True(fire.onFire);
        foreach (ITile neighbor in fire.neighbors)
        {
            Assert.True(neighbor.onFire);
        }

        // Water at [3, 4] and sand at [4, 4] ignore Ignite at once, without any frame passing.
        scene.tiles[3, 4].Ignite();
        scene.tiles[4, 4].Ignite();
        Assert.False(scene.tiles[3, 4].onFire);
        Assert.False(scene.tiles[4, 4].onFire);
    }

    [Fact]
    public void PuttingOutADyingPlantMakesItASapling()
    {
        ITile dying = scene.tiles[2, 1];
        Assert.Equal(ITile.PlantGrowthState.DYING, dying.plantGrowth);
        // Extinguish on a dying plant that is not burning changes nothing. Only burning and then
        // extinguishing turns it into an unburnt sapling.
        dying.Extinguish();
        Assert.Equal(ITile.PlantGrowthState.DYING, dying.plantGrowth);
        dying.Ignite();
        dying.Extinguish();
        Assert.Equal(ITile.PlantGrowthState.SAPLING, dying.plantGrowth);
        Assert.False(dying.onFire);
    }

    [Fact]
    public void TilesUnpackFromTheirPackedValue()
    {
        // On the map, [5, 3] starts as a burning adult plant with resources, and [3, 4] starts as
        // water with no growth state.
        ITile fire = scene.tiles[5, 3];
        Assert.Equal((ITile.TileType.PLANT, ITile.PlantGrowthState.ADULT, true, true), (fire.tileType, fire.plantGrowth, fire.onFire, fire.hasResources));
        ITile water = scene.tiles[3, 4];
        Assert.Equal((ITile.TileType.WATER, ITile.PlantGrowthState.NOT_APPLICABLE), (water.tileType, water.plantGrowth));

        // Digit 3 lengthens the lifetime to 120 s, so 50 s old is still adult; digit 2 waits.
        fire.Unpack(1399000050L);
        Assert.Equal((ITile.PlantGrowthState.ADULT, false, false), (fire.plantGrowth, fire.hasResources, fire.onFire));
        fire.Unpack(300000100L);
        Assert.Equal(ITile.PlantGrowthState.SAPLING, fire.plantGrowth);
        fire.Unpack(200000000L);
        Assert.Equal((ITile.TileType.PLANT_DIRT, ITile.PlantGrowthState.DIRT), (fire.tileType, fire.plantGrowth));

        // The map's counts follow: the burning plant is now unburnt dirt.
        Engine.Run(1);
        // Compared with the starting counts of 1, 41 and 6, plants fall by one and dirt rises by
        // one, so the total stays 47.
        Assert.Equal((0, 40, 7), (scene.settings.fireTileCount, scene.settings.plantTileCount, scene.settings.dirtTileCount));
    }

    [Fact]
    public void RainPlaysItsParticlesFadesTheLightAndTurns()
    {
        // The rain is assembled by hand as one GameObject carrying Rain, a Light and a single
        // ParticleSystem.
        GameObject cloud = new GameObject("Rain");
        Rain rain = cloud.AddComponent<Rain>();
        rain.light = cloud.AddComponent<Light>();
        rain.rainLightColor = new Color(0.2f, 0.2f, 0.4f);
        rain.particles = new[] { cloud.AddComponent<ParticleSystem>() };
        // Daylight is the colour the new Light starts with, and the fades are checked against it
        // and against rainLightColor.
        Color daylight = rain.light.color;

        rain.SetParticles(true);
        Assert.True(rain.particles[0].isPlaying);
        // After 25 frames the red channel sits between 0.5 and 0.7, part way through the fade.
        // Sixty frames finish a fade in either direction.
        Engine.Run(25);
        Assert.InRange(rain.light.color.r, 0.5f, 0.7f);
        rain.SetParticles(false);
        Assert.False(rain.particles[0].isPlaying);
        Engine.Run(60);
        Assert.Equal(daylight, rain.light.color);
        rain.SetParticles(true);
        Engine.Run(60);
        Assert.Equal(rain.rainLightColor, rain.light.color);
        rain.SetParticles(false);
        Engine.Run(60);
        Assert.Equal(daylight, rain.light.color);

        rain.SetDirection(Rain.Direction.East);
        // East gives a yaw between 40 and 50 after 25 frames, so the cloud turns gradually. Sixty
        // frames complete the turn to north-west at 315.
        Engine.Run(25);
        Assert.InRange(cloud.transform.eulerAngles.y, 40f, 50f);
        rain.SetDirection(Rain.Direction.NorthWest);
        Engine.Run(60);
        Assert.Equal(Rain.Direction.NorthWest, Rain.currentDirection);
        Assert.Equal(315f, cloud.transform.eulerAngles.y);
    }
}
