/*
 * Plays particle effects of five kinds, each with its own prefab and pool list. Every public
 * Create method goes through CreateParticle. It reuses a hidden particle of that kind, or
 * instantiates one under this manager, then calls Init with this manager, places the particle and
 * activates it. RemoveBrickParticle only hides a particle, which returns it to its pool for a
 * later Create.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ParticleManager : MonoBehaviour
{
    [Header("Particle Prefabs")]
    public BrickParticle prefabBrick;
    public BrickParticle prefabGold;
    public BrickParticle prefabIron;
    public BrickParticle prefabCrow;
    public BrickParticle prefabThunder;

    // 종류별로 생성했던 파티클들을 저장해놓는 List
    List<BrickParticle> brickObjects = new List<BrickParticle>();
    List<BrickParticle> goldObjects = new List<BrickParticle>();
    List<BrickParticle> ironObjects = new List<BrickParticle>();
    List<BrickParticle> crowObjects = new List<BrickParticle>();
    List<BrickParticle> thunderObjects = new List<BrickParticle>();

    public void CreateBrickParticle(Vector3 position)
    {
        CreateParticle(prefabBrick, brickObjects, position);
    }

    public void CreateGoldParticle(Vector3 position)
    {
        CreateParticle(prefabGold, goldObjects, position);
    }

    public void CreateIronParticle(Vector3 position)
    {
        CreateParticle(prefabIron, ironObjects, position);
    }

    public void CreateCrowParticle(Vector3 position)
    {
        CreateParticle(prefabCrow, crowObjects, position);
    }

    public void CreateThunderParticle(Vector3 from, Vector3 to, bool isBrick)  // 번개 맞은 위치에 파티클 생성.
    {
        CreateParticle(prefabThunder, thunderObjects, to);

        // A struck brick also gets the ordinary brick particle at the same point.
        if (isBrick)
        {
            CreateBrickParticle(to);
        }
    }

    public void RemoveBrickParticle(BrickParticle particle)   // 재생이 끝난 파티클은 숨겨서 다시 사용한다.
    {
        particle.gameObject.SetActive(false);
    }

    void CreateParticle(BrickParticle prefab, List<BrickParticle> objects, Vector3 position)
    {
        // A kind with no prefab assigned plays nothing and never grows its pool.
        if (prefab == null)
        {
            return;
        }

        BrickParticle t = null;

        for (int i = 0; i < objects.Count; i++)
        {
            if (!objects[i].gameObject.activeSelf)
            {
                t = objects[i];
                break;
            }
        }

        if (t == null)
        {
            t = Instantiate(prefab);
            // A fresh instance is deactivated first, so it is enabled only after Init and
            // positioning.
            t.gameObject.SetActive(false);
            t.transform.SetParent(transform, true);
            objects.Add(t);
        }

        t.Init(this);
        t.transform.position = position;
        t.gameObject.SetActive(true);   // OnEnable에서 재생.
    }
}
