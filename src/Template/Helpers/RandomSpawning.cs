/*
 * Spawns random prefabs around random targets over time. Awake picks the SpawningSet named by
 * selectedSet. Start runs a coroutine that creates loops instances with random waits between them,
 * and the object then destroys or deactivates itself. OnDisable stops that coroutine whenever the
 * object is disabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Template.Helpers
{
    public class RandomSpawning : MonoBehaviour

    {
        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings 
        {
            /// <summary>
            /// Must match the description of an entry in spawningSets; otherwise the active set is
            /// null and Awake fails in CheckReferences.
            /// </summary>
            public string selectedSet;

            public SpawningSet ReturnSelectedSpawningSet()
            {
                return ReturnSpawningSet(selectedSet);
            }
            
            public SpawningSet ReturnSpawningSet(string description)
            {
                return spawningSets.FirstOrDefault(item => item.description == description);
            }

            public List<SpawningSet> spawningSets = new List<SpawningSet>();
        }

        [System.Serializable]
        public class SpawningSet
        {
            public string description;
            public float startDelay;
            public int loops;
            [Range (0,100)]
            public float minSpawnDelay;
            [Range (0,100)]
            public float maxSpawnDelay;
            [Range (0,1000)]
            public float minRandomPosition;
            [Range (0,1000)]
            public float maxRandomPosition;
            public float endDelay;
            public bool destoyOnEnd;

            public List<GameObject> prefabs = new List<GameObject>();
            public List<Transform> targets = new List<Transform>();
        }

        SpawningSet activeSpawningSet;

        private void Awake()
        {
            activeSpawningSet = settings.ReturnSelectedSpawningSet();
            CheckReferences();
        }

        private void Start()
        {
            StartCoroutine(SpawningSeq());
        }

        IEnumerator SpawningSeq()
        {
            yield return new WaitForSeconds(activeSpawningSet.startDelay);
            for (int i = 0; i < activeSpawningSet.loops; i++)
            {
                if (!gameObject.activeSelf) continue;
                var target = activeSpawningSet.targets.RandomOption();
                var newPrefab = Instantiate(activeSpawningSet.prefabs.RandomOption(), target);
                // insideUnitCircle has length up to 1, so the offset ranges from zero up to the
                // drawn radius. With min 100 and max 200, a radius of 150 and a point of length
                // 0.5 land 75 units from the target, in its local x-y plane.
                newPrefab.transform.localPosition = Random.insideUnitCircle
                                                    * Random.Range(activeSpawningSet.minRandomPosition, activeSpawningSet.maxRandomPosition);
                yield return new WaitForSeconds(Random.Range(activeSpawningSet.minSpawnDelay, activeSpawningSet.maxSpawnDelay));
            }
            // endDelay applies only when destroying; deactivation happens at once.
            if (activeSpawningSet.destoyOnEnd) Destroy(gameObject, activeSpawningSet.endDelay);
            else gameObject.SetActive(false);
        }

        private void OnDisable()
        {
            StopAllCoroutines();
        }

        void CheckReferences()
        {
            // With no targets, the spawner's own transform is added to the set's list, so every
            // prefab spawns under it.
            if (!activeSpawningSet.targets.Any()) activeSpawningSet.targets.Add(transform);
        }
    }
}
