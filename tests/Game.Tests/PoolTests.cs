/*
 * Tests object pooling and nearby runtime helpers. PoolObject and BreakableObjectPool hand out
 * instances up to a cap and reuse returned ones, and generation components remove themselves on
 * lower hardware generations. Aiming sway follows the equipped weapon's values, and the FPS web
 * store posts records to a local server. Pools are driven directly with TestData prefabs, and
 * Player.Frame or Run advances frames so deferred destroys and timed dissolves take effect.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;
using Xunit;

public class PoolTests : EngineTest
{
    [Fact]
    public void PoolObjectCreatesUpToItsMaximumThenReusesReturnedInstances()
    {
        GameObject prefab = (GameObject)Resources.Load("TestData/Enemy");
        GameData data = GameData.Load();
        // The cap of 1 applies per LOD level. A second Low request returns null with created
        // false, while a High request still creates an instance.
        var pool = new PoolObject(1, prefab);
        bool created = false;
        LODObject lod = null;

        // A new instance is placed at the requested position. Its SpiderTankData head is wired to
        // Body/Head, its rigidbodies are kinematic and it uses the character shader.
        GameObject enemy = pool.Instantiate(data.enemies["spider_tank"], Vector3.one, Quaternion.identity, PoolObject.eLOD.Low, null, ref created, ref lod);
        Assert.True(created);
        Assert.Equal(Vector3.one, enemy.transform.position);
        Assert.Same(enemy.transform.Find("Body/Head").gameObject, enemy.GetComponent<SpiderTankData>().m_head);
        Assert.True(enemy.GetComponentInChildren<Rigidbody>().isKinematic);
        Assert.Same(Shader.Find("Hd/Character"), enemy.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterial.shader);

        Assert.Null(pool.Instantiate(data.enemies["soldier"], Vector3.zero, Quaternion.identity, PoolObject.eLOD.Low, null, ref created, ref lod));
        Assert.False(created);
        GameObject turret = pool.Instantiate(data.enemies["turret"], Vector3.zero, Quaternion.identity, PoolObject.eLOD.High, null, ref created, ref lod);
        Assert.True(created);
        // For a High request, the lod out parameter refers to the instance just created.
        Assert.Same(turret, lod.lodObject);

        GameObject hidden = enemy.transform.Find("Body/Head").gameObject;
        hidden.SetActive(false);
        pool.Instantiate(data.enemies["soldier"], Vector3.zero, Quaternion.identity, PoolObject.eLOD.Low, null, ref created, ref lod);
        // Returning the Low instance frees only the Low slot; High stays unavailable because the
        // turret is still out.
        pool.Destroy(enemy);
        Assert.True(pool.IsLODAvailable(PoolObject.eLOD.Low));
        Assert.False(pool.IsLODAvailable(PoolObject.eLOD.High));
        GameObject reset = null;
        LODObject reused = null;
        // Reuse passes the instance to the reset callback, leaves it inactive and moves it to the
        // new position.
        Assert.Same(enemy, pool.Instantiate(data.enemies["soldier"], Vector3.up, Quaternion.identity, PoolObject.eLOD.Low, go => reset = go, ref created, ref reused));
        Assert.False(created);
        Assert.Same(enemy, reset);
        Assert.False(enemy.activeSelf);
        Assert.Equal(Vector3.up, enemy.transform.position);

        // Objects added to hiddenObjects are reactivated, and the list is cleared, when the
        // instance is next handed out.
        reused.hiddenObjects.Add(hidden);
        pool.Destroy(enemy);
        Assert.Same(enemy, pool.Instantiate(data.enemies["soldier"], Vector3.zero, Quaternion.identity, PoolObject.eLOD.High, null, ref created, ref lod));
        Assert.True(hidden.activeSelf);
        Assert.Empty(lod.hiddenObjects);

        // Reset destroys every instance by the next frame, where destroyed Unity objects compare
        // equal to null. The root objects list the prefab once per LOD level.
        pool.Reset();
        Player.Frame();
        Assert.True(enemy == null && turret == null);
        Assert.Equal(new[] { prefab, prefab }, pool.GetRootObjects());
    }

    [Fact]
    public void BreakablePartsGrowToTheirCapThenTakeOverTheLongestRunningAndDissolve()
    {
        Main main = StartGame();
        // The scene's EnemyEndoLow material reaches the limb as a per-instance copy, as the
        // "(Instance)" name shows.
        Add<Scene>("Scene").characterMaterials = new[] { new Material(Shader.Find("Hd/Character")) { name = "EnemyEndoLow" } };
        EnemyData soldier = main.Data.enemies["soldier"];
        var pool = new BreakableObjectPool(1, (GameObject)Resources.Load("TestData/BrokenLimb"));

        // Pooled parts come back inactive, and the caller activates them.
        GameObject first = pool.Instantiate(soldier, Vector3.one, Quaternion.identity);
        Assert.False(first.activeSelf);
        first.SetActive(true);
        SkinnedMeshRenderer renderer = first.GetComponent<SkinnedMeshRenderer>();
        Assert.Equal("EnemyEndoLow (Instance)", renderer.sharedMaterial.name);
        Player.Run(3);
        // After UpdateMaxInstance(1), the next request still creates a distinct second part. The
        // request after that takes over first, the part that has run longest, and moves it to the
        // new position.
        pool.UpdateMaxInstance(1);
        GameObject second = pool.Instantiate(soldier, Vector3.zero, Quaternion.identity);
        Assert.NotSame(first, second);
        second.SetActive(true);
        Player.Frame();
        Assert.Same(first, pool.Instantiate(soldier, Vector3.right, Quaternion.identity));
        Assert.Equal(Vector3.right, first.transform.position);

        // About three seconds after reuse, the part switches to the dissolve shader with the noise
        // texture and a 1.5 second window between _Time0 and _Time1. It deactivates once that
        // window has passed.
        Player.Run((int)(3f / Player.FrameTime));
        Material material = renderer.sharedMaterial;
        Assert.Same(main.Visual.characterDissolveShader, material.shader);
        Assert.Same(main.Visual.noiseTexture, material.GetTexture("_Noise"));
        Assert.Equal(1.5f, material.GetFloat("_Time1") - material.GetFloat("_Time0"), 3);
        Assert.True(first.activeSelf);
        Player.Run((int)(1.5f / Player.FrameTime) + 1);
        Assert.False(first.activeSelf);

        // Destroy deactivates the parts but keeps them for reuse; only Reset frees them.
        pool.Destroy();
        Assert.False(second.activeSelf);
        Assert.Same(second, pool.Instantiate(soldier, Vector3.up, Quaternion.identity));
        Assert.Equal(Vector3.up, second.transform.position);
        pool.Reset();
        Player.Frame();
        Assert.True(first == null && second == null);

        Scene.inst.hive = Add<Hive>("Hive");
        // With one breakable per limb, BreakLimb still hides endo_legs on both spawned soldiers.
        Scene.Hive.maxBreakablesPerLimb = 1;
        Character[] soldiers = { Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null), Scene.Hive.Spawn("soldier", Util.FindOrCreate("/Wave"), null, null) };
        Cheat.BreakLimb();
        Assert.All(soldiers, s => Assert.False(s.transform.Find("endo_legs").gameObject.activeSelf));
    }

    [Fact]
    public void LowGenerationObjectsAreRemovedOnlyOnTheirGeneration()
    {
        StartGame();
        foreach (HdPlatform.Generation generation in new[] { HdPlatform.Generation.High, HdPlatform.Generation.Mid, HdPlatform.Generation.Low })
        {
            // High is left as the default. Each pass sets the generation and adds fresh
            // components, and after a frame the Low-only component is gone only on Low, while the
            // other is gone on Low and Mid.
            if (generation != HdPlatform.Generation.High) HdPlatform.Instance.generation = generation;
            var low = Add<DestroyIfLowGeneration>();
            var lowOrMid = Add<DestroyIfLowOrMidGeneration>();
            Player.Frame();
            Assert.Equal(generation == HdPlatform.Generation.Low, low == null);
            Assert.Equal(generation != HdPlatform.Generation.High, lowOrMid == null);
        }
    }

    [Fact]
    public void AimingSwaysByZoomWithTheEquippedWeaponsValues()
    {
        Main main = StartGame();
        main.PlayerInfo.weapons.AddWeaponToInventory("rifle_mk1");
        var aiming = new PlayerAimingBehaviour();
        // With the rifle and an Update argument of 0, the sway is (cos t, sin t) times 0.1. An
        // argument of 1 halves the vertical amplitude to 0.05.
        aiming.Update(0f);
        Assert.Equal(new Vector3(Mathf.Cos(Time.time) * 0.1f, Mathf.Sin(Time.time) * 0.1f, 0f), aiming.SwayAngles);
        aiming.Update(1f);
        Assert.Equal(Mathf.Sin(Time.time) * 0.05f, aiming.SwayAngles.y, 5);

        main.PlayerInfo.weapons.equipped = "shotgun_mk1";
        // ChangedWeapon reads the shotgun's values again: at 0.5 the amplitude is 0.15 and the
        // horizontal frequency doubles.
        aiming.ChangedWeapon(null);
        aiming.Update(0.5f);
        Assert.Equal(new Vector3(Mathf.Cos(Time.time * 2f) * 0.15f, Mathf.Sin(Time.time) * 0.15f, 0f), aiming.SwayAngles);
    }

    [Fact]
    public void WebStorePostsEachRecordAsAForm()
    {
        // A concurrent queue is used because the server handler runs off the test thread.
        var posts = new ConcurrentQueue<string>();
        using var server = new LocalServer(request =>
        {
            posts.Enqueue(request.HttpMethod + " " + new StreamReader(request.InputStream).ReadToEnd());
            return new byte[0];
        });
        var store = new FPSMemStoreWeb { WebStoreAddress = server.Url + "/fps" };
        // An empty batch is expected to post nothing, since exactly two posts arrive in total.
        store.Store(new FPSMemRecord[0]);
        Player.Run(2);
        store.Store(new[] { new FPSMemRecord(), new FPSMemRecord() });
        // Waits up to about five seconds. Each record arrives as its own form-encoded POST body.
        for (int i = 0; i < 100 && posts.Count < 2; i++) Thread.Sleep(50);

        Assert.Equal(2, posts.Count);
        Assert.All(posts, post => Assert.Matches("^POST time=[0-9.]+&level=\\w*&fps=[0-9.]+&memory=[0-9]+$", post));
    }
}
