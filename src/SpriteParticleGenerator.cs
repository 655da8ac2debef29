/*
 * Spawns pooled NGUI animation sprites at random spots inside a width by height area, driven by
 * `number` independent timers. Start copies each particle's lot into lots and arms each timer with
 * startDelay plus FRand(0, range*2). Update counts the timers down; when one reaches zero it
 * spawns one particle and re-arms to interval plus FRand(-range, range). Spawning picks a prefab
 * index from lots with Math.Lots, then reuses an idle pooled instance with that prefab's name or
 * creates a new one.
 */
using System.Collections.Generic; 
using SolsaVex;
 
// -----------------------------------------------------------------------------------------------
// SpriteParticleGenerator
// -----------------------------------------------------------------------------------------------
public class SpriteParticleGenerator : SystemBehaviour 
{
    [System.Serializable]
    public class Particle
    {
        public string   prefabName;
        public int      lot = 0;
    }

    [UnityEngine.SerializeField]
        public UnityEngine.Vector2 center = UnityEngine.Vector2.zero;
    [UnityEngine.SerializeField]
        public float    width        = 0;
    [UnityEngine.SerializeField]
        public float    height       = 0;
    [UnityEngine.SerializeField]
        public int      number       = 1;
    [UnityEngine.SerializeField]
        public float    interval     = 0;
    [UnityEngine.SerializeField]
        public float    range        = 0;
    [UnityEngine.SerializeField]
        public float    startDelay   = 0;
    [UnityEngine.SerializeField]
        private Particle[]  particles;

    private int[] lots;

    [UnityEngine.SerializeField]
        private string                  prefabPath       = "Prefabs/NGUI/";
    private List<NGUIAnimationBehaviour>        particlePools = new List<NGUIAnimationBehaviour>();

    [UnityEngine.HideInInspector]
    public bool playing { get; private set; }

    void Start()
    {
        lots = new int[particles.Length];
        for (int i = 0; i < particles.Length; i++) {
            Particle particle = particles[i];

            lots[i] = particle.lot;
        }

        times = new float[number];
        for (int i = 0; i < number; i++) {
            times[i] = startDelay + Math.FRand(0, range*2);
        }

        playing = true;
    }
 
    void Update()
    {
        if (playing == false) return;

        for (int i = 0; i < number; i++) {
            times[i] -= UnityEngine.Time.deltaTime;

            if (times[i] <= 0) {
                createParticle();

                times[i] = interval + Math.FRand(-range, range);
            }
        }
    }

    private void createParticle()
    {
        var particle = getParticle();

        particle.transform.localScale = UnityEngine.Vector3.one;
        // The position is centred on the generator's local origin, so a width of 100 gives x from
        // FRand(-50, 50).
        particle.transform.localPosition = new UnityEngine.Vector3(
            Math.FRand(-width*0.5f, width*0.5f), Math.FRand(-height*0.5f, height*0.5f), 0 );
        particle.Play();
    }

    private NGUIAnimationBehaviour getParticle()
    {
        int index = Math.Lots( lots );
        string prefabName = particles[index].prefabName;

        foreach (var i in  particlePools) {
            if (i.playing == true) continue;

            if (i.gameObject.name != prefabName) continue;

            return i;
        }

        var obj = SpriteBehaviour.Create(transform, prefabPath + prefabName);
        // Naming the object after its prefab is what lets the pool search match it to later
        // requests for the same prefab.
        obj.name = prefabName;

        var behaviour = obj.GetComponent<NGUIAnimationBehaviour>();
        // The pool only grows: instances stay in it and are reused once playing is false.
        particlePools.Add(behaviour);

        return behaviour;
    }

    // 次の生成までの時間
    private float[] times;
}
