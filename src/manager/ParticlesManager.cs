using System.Collections.Generic;
using UnityEngine;

namespace manager
{
    public class ParticlesManager
    {
        /// <summary>
        /// Prefab names are appended to this path and loaded through Resources.Load, so
        /// "2D/CoinParticles2D" resolves to "Particles/Prefabs/2D/CoinParticles2D" under a
        /// Resources folder.
        /// </summary>
        public static readonly string rootPath = "Particles/Prefabs/" ;
        public static readonly string uiSortingLayerName = "Orin";
        /// <summary>
        /// Has no initializer, so it keeps the default of zero; Create3DParticles copies it onto
        /// each renderer.
        /// </summary>
        public static readonly int sortingOrder;
        /// <summary>
        /// Create3DParticles writes this onto the world z of each instance after it has been placed
        /// on the UI plane.
        /// </summary>
        public static readonly float zFor3DParticles = 0.2f;
        
        //particles names


        public static readonly string CLEAN_PARTICLES = "CleanParticleSystem";
        public static readonly string HAPPY_PARTICLES = "Happy Particle System";
        public static readonly string SHINE_PARTICLES = "ShinyItem Rainbow";
        public static readonly string BIRTH_PARTICLES = "CartoonFight";



        public static readonly string COIN_PARTICLES_2D = "2D/CoinParticles2D";
        public static readonly string DIAMOND_PARTICLES_2D = "2D/DiamondParticles2D";
        public static readonly string FOOD_PARTICLES_2D = "2D/FoodParticles2D";
        public static readonly string SILVER_PARTICLES_2D = "2D/SilverParticles2D";
        /// <summary>
        /// The 3D names are private and are reached only through Particles3DEnum in
        /// Create3DParticles.
        /// </summary>
        private static readonly string COIN_PARTICLES_3D = "3D/CoinParticles3D";
        private static readonly string DIAMOND_PARTICLES_3D = "3D/DiamondParticles3D";
        private static readonly string FOOD_PARTICLES_3D = "3D/FoodParticles3D";
        private static readonly string SILVER_PARTICLES_3D = "3D/SilverParticles3D";



        public enum Particles3DEnum
        {
            coin,
            diamond,
            food,
            silver
        }


        /// <summary>
        /// Built lazily by GetInstance and dropped by ClearInstance; the constructor captures scene
        /// state only once per instance.
        /// </summary>
        private static ParticlesManager instance;
        public System.Collections.Generic.IDictionary<string, GameObject> particlesPrefabs = new System.Collections.Generic.Dictionary<string, GameObject>();
        /// <summary>
        /// Tracks live instances by the name given to Create; a key exists only while its list may
        /// hold entries, and both removal methods delete the key once its list is emptied.
        /// </summary>
        public System.Collections.Generic.IDictionary<string, List<BaseParticleSystem>> curParticles = new Dictionary<string, List<BaseParticleSystem>>();
        private GameScene gameScene;
        private Camera uiCamera;

        /// <summary>
        /// GameScene.instance and the input controller must already exist when GetInstance first
        /// runs, because their values are cached here and not read again.
        /// </summary>
        private ParticlesManager()
        {
            gameScene = GameScene.instance;
            uiCamera = InputController.GetInstance().uiCamera;
        }

        public static ParticlesManager GetInstance()
        {
            if (instance == null)
            {
                instance = new ParticlesManager();
            }
            return instance;
        }

        /// <summary>
        /// The next GetInstance then builds a new manager that reads the current GameScene and UI
        /// camera.
        /// </summary>
        public static void ClearInstance()
        {
            instance = null;
        }

        //Particles 2D:
        public BaseParticleSystem Create(string name, float screenX, float screenY, bool single = false, bool isInUI = false,int uiSortingOrder = 0)
        {   
            Vector3 worldPosition;
            Ray ray;
            Plane plane;
            Vector2 vector = new Vector2(screenX, screenY);
            // UI effects are projected onto the z = 0 plane seen by the UI camera, while world
            // effects land on the y = 0 ground plane seen by the main camera.
            if(isInUI)
            {
                ray = uiCamera.ScreenPointToRay(vector);
                plane = new Plane(Vector3.forward, Vector3.zero);

            }else
            {
                ray = Camera.main.ScreenPointToRay(vector);
                plane = new Plane(Vector3.up, Vector3.zero);
            }
            float planeDistance;
            // The hit result is ignored, so whatever distance Raycast reports is used as is, even
            // when the ray misses the plane.
            plane.Raycast(ray, out planeDistance);
            worldPosition = ray.GetPoint(planeDistance);
            return Create(name, worldPosition,single,isInUI,uiSortingOrder);


        }

        public BaseParticleSystem Create(string name, Vector3 worldPosition, bool single = false, bool isInUI = false, int uiSortingOrder = 0)
        {
            // With single set, an existing instance of this name is moved instead of spawning a
            // new one, and any extra instances are dropped from tracking so exactly one remains
            // listed.
            if (single)
            {
                if (curParticles.ContainsKey(name))
                {
                    if (curParticles[name].Count > 0)
                    {
                        var particleSystem = curParticles[name][0];
                        particleSystem.transform.position = worldPosition;

                        while (curParticles[name].Count > 1)
                        {
                            curParticles[name].RemoveAt(1);
                        }
                        return particleSystem;
                    }
                }
            }
            string tmpParticlePath = rootPath + name;
            var tmpParticlePrefab = Resources.Load<GameObject>(tmpParticlePath);
            if (tmpParticlePrefab == null)
            {
                Debug.LogError("There is no particle system in path \"Resources/" + tmpParticlePath + "\"");
                return null;
            }
            // The prefab's rotation is read before instantiating and reapplied after parenting, so
            // the clone's world rotation matches the prefab asset.
            var rotation = tmpParticlePrefab.transform.rotation;
            Transform parent = null;

            int layer;
            if (isInUI)
            {
                layer = LayerMask.NameToLayer("UI");
                // UI effects are parented to the UI camera; world effects stay at the scene root
                // because parent stays null.
                parent = uiCamera.transform;
            }
            else
            {
                layer = LayerMask.NameToLayer("Default");
            }

            tmpParticlePrefab = Object.Instantiate<GameObject>(tmpParticlePrefab);
            tmpParticlePrefab.transform.parent = parent;
            tmpParticlePrefab.transform.localScale = Vector3.one;
            tmpParticlePrefab.transform.position = worldPosition;
            tmpParticlePrefab.transform.rotation = rotation;
            tmpParticlePrefab.layer = layer;

            // The prefab root must carry a ParticleSystem, since Play is called on the result
            // without a check.
            var particle = tmpParticlePrefab.GetComponent<ParticleSystem>();
            particle.Play();
            //track it
            if (!curParticles.ContainsKey(name))
                curParticles.Add(name, new List<BaseParticleSystem>());
            // The BaseParticleSystem component is added at runtime and records its name, which the
            // instance-based RemoveParticles uses to find its list.
            var baseParticle = tmpParticlePrefab.AddComponent<BaseParticleSystem>();
            baseParticle.particleName = name;
            curParticles[name].Add(baseParticle);
            return baseParticle;
        }

        public BaseParticleSystem Create3DParticles(Particles3DEnum type, Transform fromWorldObj)
        {
            // Returns null while the main view is hidden, so callers must expect no effect.
            if (!gameScene.showMainViewFlag)
            {
                return null;
            }
            string name;
            Transform destTransform;
            switch (type)
            {
                case Particles3DEnum.coin:
                    name = COIN_PARTICLES_3D;
                    destTransform = gameScene.coinIcon;
                    break;
                case Particles3DEnum.diamond:
                    name = DIAMOND_PARTICLES_3D;
                    destTransform = gameScene.diamondIcon;
                    break;
                case Particles3DEnum.food:
                    name = FOOD_PARTICLES_3D;
                    destTransform = gameScene.foodIcon;
                    break;
                // Silver and any other enum value fall through to the silver prefab and icon.
                default:
                    name = SILVER_PARTICLES_3D;
                    destTransform = gameScene.silverIcon;
                    break;
            }
            // The source object's world position is turned into a screen point by the main camera
            // and then raycast again from the UI camera, so the effect appears over the object but
            // lives in UI space.
            var screenPos = Camera.main.WorldToScreenPoint(fromWorldObj.transform.position);
            var particle = Create(name, screenPos.x, screenPos.y,false,true);
            // Expects the prefab to load and to carry a Renderer and a Particles3D component,
            // because each result below is used without a check.
            var localPos = particle.transform.position;
            localPos.z = zFor3DParticles;
            particle.transform.position = localPos;
            var renderer = (particle.GetComponent<Renderer>());
            renderer.sortingLayerName = uiSortingLayerName;
            renderer.sortingOrder = ParticlesManager.sortingOrder;
            var particles3dScript = (particle.transform).GetComponent<Particles3D>();
            // Hands the source and the matching currency icon to the Particles3D component.
            particles3dScript.Init(fromWorldObj, destTransform);
            return particle;
        }

        public void RemoveParticles(string name, bool forceStop = false)
        {
            if (curParticles.ContainsKey(name))
            {
                // Each instance is untracked and then stopped, and the key is removed afterwards,
                // so a later single Create finds nothing and spawns afresh.
                while (curParticles[name].Count > 0)
                {
                    var particle = curParticles[name][0];
                    curParticles[name].RemoveAt(0);
                    particle.Stop(forceStop);
                }
                curParticles.Remove(name);
            }
        }

        public void RemoveParticles(BaseParticleSystem particle, bool forceStop = false)
        {
            // Only instances still tracked under their particleName are stopped; one already
            // dropped by the single reuse in Create is ignored.
            if (particle == null)
                return;
            var name = particle.particleName;
            if (curParticles.ContainsKey(name))
            {
                if (curParticles[name].Contains(particle))
                {
                    curParticles[name].Remove(particle);
                    particle.Stop(forceStop);
                    if (curParticles[name].Count == 0)
                    {
                        curParticles.Remove(name);
                    }
                }
            }
        }

        public void RemoveAllParticles()
        {
            // Only the lists are modified inside the loop and the dictionary is cleared after it,
            // so the enumeration over Values stays valid.
            foreach (var list in curParticles.Values)
            {
                if (list != null)
                {
                    while (list.Count > 0)
                    {
                        var particleSystem = list[0];
                        list.RemoveAt(0);
                        particleSystem.Stop(true);
                    }
                }
            }
            curParticles.Clear();
        }

    }
}
