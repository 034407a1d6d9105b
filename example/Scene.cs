using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene's part, which Unity's scene holds: builds the objects and links that the scripts
/// expect. Tiles are two units wide; tiles[x, z] stands at (2x + 1, 0, 2z + 1).
/// </summary>
public class Scene
{
    /// <summary>
    /// North (+z, w) up. '.' sand, W water, D dirt, s sapling, A adult, O old, X dying, F burning.
    /// </summary>
    public static readonly string[] Map =
    {
        "AAO..WWW",
        "AsA..WWW",
        "OADD..WW",
        "AAAW.AAO",
        "sAA.AFAA",
        "DAADAAsA",
        "OAXAOAAD",
        "AAsDAOAA",
    };

    /// <summary>
    /// Each kind's packed value, as PendingDelete.Square.ToVal writes it: the type digit, the
    /// alight digit and, for plants, a creation time before the start (digit 0) that makes them
    /// 0, 30, 50 and 70 seconds old, with the default 60 second lifetime a sapling, adult, old or
    /// dying plant.
    /// </summary>
    private const string Kinds = ".WDsAOXF";
    private static readonly long[] Values = { 0L, 100000000L, 200000000L, 300000000L, 1300000030L, 1300000050L, 1300000070L, 1300100030L };

    public readonly MapSettings settings;
    public readonly ITile[,] tiles;
    public readonly PlayerController koala;
    public readonly UIManager ui;
    public readonly GameObject healthUI, resourceBar, normalIcon, waterIcon, planterIcon, endPanel;
    public readonly AudioSource music;

    public Scene(string[] map)
    {
        Engine.Reset();
        settings = new GameObject("MapSettings").AddComponent<MapSettings>();
        int size = map.Length;
        tiles = new ITile[size, size];
        for (int x = 0; x < size; x++)
        {
            for (int z = 0; z < size; z++)
            {
                tiles[x, z] = Tile(map[size - 1 - z][x], x, z);
            }
        }
        foreach (ITile tile in tiles)
        {
            Vector3 p = tile.transform.position;
            int x = (int)p.x / 2, z = (int)p.z / 2;
            tile.neighbors = new ITile[] { At(x, z + 1), At(x + 1, z), At(x, z - 1), At(x - 1, z) };
            tile.gameObject.SetActive(true);
        }

        foreach (string name in new[] { "TimeText", "PointsText", "PointsPerSecText" })
        {
            new GameObject(name).AddComponent<Text>();
        }
        new GameObject("FireProgressBar").AddComponent<Image>();
        healthUI = new GameObject("HealthUI");
        for (int i = 1; i <= 3; i++)
        {
            Child(healthUI, "HealthPoint" + i);
        }
        resourceBar = new GameObject("ResourceBar");
        resourceBar.AddComponent<Image>();
        resourceBar.transform.localScale = new Vector3(0, 1, 1);
        normalIcon = new GameObject("NormalIcon");
        waterIcon = new GameObject("WaterIcon");
        waterIcon.SetActive(false);
        planterIcon = new GameObject("PlanterIcon");
        planterIcon.SetActive(false);
        GameObject gameOverWrapper = new GameObject("GameOverWrapper");
        endPanel = Child(gameOverWrapper, "GameOverPanel");
        endPanel.SetActive(false);
        Child(endPanel, "MainEndText").AddComponent<Text>().text = "GAME OVER";
        Child(endPanel, "EndTimeText").AddComponent<Text>();
        Child(endPanel, "EndPointsText").AddComponent<Text>();
        music = new GameObject("Music").AddComponent<AudioSource>();
        music.Play();

        GameObject koalaObject = new GameObject("Koala");
        koalaObject.transform.position = new Vector3(7, 0, 7);
        koalaObject.AddComponent<Collider>().isTrigger = true;
        GameObject box = Child(koalaObject, "InteractBox");
        box.transform.position = new Vector3(7, 0, 8.5f);
        Collider boxCollider = box.AddComponent<Collider>();
        boxCollider.size = new Vector3(0.5f, 1, 0.5f);
        boxCollider.isTrigger = true;

        ui = new GameObject("UIManager").AddComponent<UIManager>();
        ui.player = koalaObject;
        ui.normalIcon = normalIcon;
        ui.waterIcon = waterIcon;
        ui.planterIcon = planterIcon;
        koala = koalaObject.AddComponent<PlayerController>();
        koala.koalaAnimator = koalaObject.AddComponent<Animator>();
        koala.uiManager = ui;
        koala.healthUI = healthUI;
        koala.resourceBarUI = resourceBar;
        koala.gameOverWrapper = gameOverWrapper;
        koala.interactBox = box.AddComponent<InteractBox>();
    }

    private ITile At(int x, int z)
    {
        return x >= 0 && z >= 0 && x < tiles.GetLength(0) && z < tiles.GetLength(1) ? tiles[x, z] : null;
    }

    /// <summary>
    /// An inactive tile with its packed value and collider, woken once its neighbours are linked.
    /// </summary>
    private static ITile Tile(char kind, int x, int z)
    {
        GameObject g = new GameObject("Tile " + x + "," + z);
        g.SetActive(false);
        g.transform.position = new Vector3(2 * x + 1, 0, 2 * z + 1);
        g.AddComponent<Collider>().size = new Vector3(2, 1, 2);
        ITile tile;
        if (kind == '.')
        {
            tile = g.AddComponent<Sand>();
        }
        else if (kind == 'W')
        {
            tile = g.AddComponent<Water>();
            g.tag = "Water";
        }
        else
        {
            tile = g.AddComponent<Plant>();
            g.tag = kind == 'D' ? "Dirt" : "Plant";
        }
        tile.generateFromValue = true;
        tile.value = Values[Kinds.IndexOf(kind)];
        return tile;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }
}
