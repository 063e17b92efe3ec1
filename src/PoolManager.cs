/*
 * Keeps pooled copies of the particle prefabs listed in Database, hiding them until used. Start
 * makes initialSpawnCount inactive copies of each prefab and tags each with its prefab index
 * through PoolObject. UseParticle reactivates a free copy with a matching id, or grows that id's
 * pool up to maxObjectsAllowed.
 */
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : SingletonTemp<PoolManager> {

    public int initialSpawnCount;
    public int maxObjectsAllowed;
    public List<GameObject> particles;

    protected override void UponAwake() { }

    protected override void UponDestroy() { }

    void Start() {
        particles = new List<GameObject>();
        for (int i = 0, parCount = Database.Instance.particles.Count; i < parCount; i++) {
            for (int j = 0; j < initialSpawnCount; j++) {
                GameObject obj = Instantiate(Database.Instance.particles[i]);
                PoolObject poolObj = obj.AddComponent<PoolObject>();
                poolObj.Init(i);
                particles.Add(obj);
                particles[particles.Count - 1].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true when a particle was placed. Example with 3 copies and a limit of 5 while all
    /// are busy: the next call makes a 4th, the one after makes a 5th, and the call after that
    /// returns false.
    /// </summary>
    public bool UseParticle(int id, Vector3 position) {
        int counter = 0;
        for (int i = 0; i < particles.Count; i++) {
            if (particles[i].GetComponent<PoolObject>().id == id) {
                counter++;
                if (!particles[i].activeInHierarchy) {
                    particles[i].transform.position = position;
                    particles[i].SetActive(true);
                    return true;
                }
            }
        }
        // No copy with this id means the id was never pooled, including when initialSpawnCount is
        // 0, so nothing is created.
        if (counter == 0) {
            return false;
        } else {
            if (counter >= maxObjectsAllowed) {
                return false;
            }
            GameObject obj = Instantiate(Database.Instance.particles[id]);
            obj.transform.position = position;
            PoolObject poolObj = obj.AddComponent<PoolObject>();
            poolObj.Init(id);
            particles.Add(obj);
            return true;
        }
    }
}
