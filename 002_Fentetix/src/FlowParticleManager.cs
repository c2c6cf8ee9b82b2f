/*
 * Spawns pooled UI icons that fly from one RectTransform to another, singly or in timed sequences.
 * Awake registers the "FlowParticles" pool from basePrefab, and the static spawn methods draw from
 * it through the singleton Instance. Sequence and explosion methods start coroutines on Instance.
 * Each coroutine spawns sequenceNumber particles sequenceDelay apart, then invokes the options'
 * OnComplete. Null options fall back to shared static defaults. Explosion options add a random
 * radius for a curved path.
 */
using System.Collections;
using System.Collections.Generic;
using Fentetix;
using M8;
using UnityEngine;
using UnityEngine.UI;

public class FlowParticleManager : SingletonBehaviour<FlowParticleManager>
{
    //realized that these values missing on Options object are static
    private static FlowParticleOptions _defaultOptions = new FlowParticleOptions();
    /// <summary>
    /// Static defaults are shared by every caller that passes null, so changing one of them changes
    /// all later default spawns.
    /// </summary>
    private static FlowParticleExplosionOptions _defaultExplosionOptions = new FlowParticleExplosionOptions();

    public UIFlowParticle basePrefab;

	public static FlowParticleManager instance { get { return Instance; } }

	protected override void Awake()
    {
        base.Awake();
        // The pool name and prefab name registered here are what SpawnFlowParticle looks up.
        PoolController poolController = PoolController.CreatePool("FlowParticles");
        poolController.AddType(basePrefab.transform, 10, 20);
    }

    public static void SpawnFlowParticleSequence(RectTransform start, RectTransform end, Sprite icon, FlowParticleOptions options = null)
    {
        FlowParticleOptions fpOptions = (options == null) ? _defaultOptions : options;

        Instance.StartCoroutine(Instance.DelaySpawn(start, end, icon, fpOptions));
    }

    public static void SpawnFlowParticleSequence(RectTransform start, RectTransform end, List<Sprite> icons, FlowParticleOptions options = null)
    {
        FlowParticleOptions fpOptions = (options == null) ? _defaultOptions : options;

        Instance.StartCoroutine(Instance.DelaySpawn(start, end, icons, fpOptions));
    }


    public static UIFlowParticle SpawnFlowParticle(RectTransform start, RectTransform end, Sprite icon, FlowParticleOptions options = null, FlowParticleExplosionOptions explosionOptions = null)
    {
        FlowParticleOptions fpOptions = (options == null) ? _defaultOptions : options;

        // Draws an instance from the pool created in Awake, keyed by the prefab's name.
        Transform objectToSpawn = PoolController.Spawn("FlowParticles", Instance.basePrefab.name, Instance.basePrefab.name, start);
        UIFlowParticle fp = objectToSpawn.GetComponent<UIFlowParticle>();

        // With explosion options, the path curves using a radius between minRadius and maxRadius
        // (75 to 150 by default); otherwise it goes straight.
        if (explosionOptions != null)
        {
            float randomRadius = Random.Range(explosionOptions.minRadius, explosionOptions.maxRadius);
            fp.TranslateFromToBezier(start, end, fpOptions, randomRadius);
        }
        else
        {
            fp.TranslateFromTo(start, end, fpOptions);
        }


        fp.icon.sprite = icon;
        // The icon is a square of options.size per side, 25 by default.
        fp.icon.rectTransform.sizeDelta = new Vector2(fpOptions.size, fpOptions.size);
		
		
        return fp;
    }

    public static void SpawnFlowParticleExplosion(RectTransform start, RectTransform end, Sprite icon, FlowParticleOptions options = null, FlowParticleExplosionOptions explosionOptions = null)
    {

		FlowParticleOptions fpOptions = (options == null) ? _defaultOptions : options;
		FlowParticleExplosionOptions feOptions = (explosionOptions == null) ? _defaultExplosionOptions : explosionOptions;

		Instance.StartCoroutine(Instance.DelayExplosionSpawn(start, end, icon, fpOptions, feOptions));
    }

    IEnumerator DelaySpawn(RectTransform start, RectTransform end, Sprite icon, FlowParticleOptions options)
    {
        FlowParticleOptions fpo = (options == null) ? _defaultOptions : options;

        // With the defaults, 3 particles spawn 0.1s apart and OnComplete fires after the last
        // wait. A sequenceNumber of 0 spawns nothing but still fires OnComplete.
        for (int i = 0; i < fpo.sequenceNumber; i++)
        {
			FlowParticleManager.SpawnFlowParticle(start,end,icon,fpo,null);

            yield return new WaitForSeconds(fpo.sequenceDelay);
        }

        if (fpo.OnComplete != null)
        {
            fpo.OnComplete.Invoke();
        }
    }

    IEnumerator DelaySpawn(RectTransform start, RectTransform end, List<Sprite> icons, FlowParticleOptions options)
    {
        // A null or empty icon list ends the coroutine with no spawns and no OnComplete.
        if (icons == null || icons.Count == 0)
            yield break;

        FlowParticleOptions fpo = (options == null) ? _defaultOptions : options;

        int imageIndex = 0;
        for (int i = 0; i < fpo.sequenceNumber; i++)
        {
            // Icons are used in turn: with two icons and three spawns the order is 0, 1, 0.
            FlowParticleManager.SpawnFlowParticle(start, end, icons[imageIndex], fpo);

            //Used to index into list of images each progression
            imageIndex = (imageIndex + 1) % icons.Count;

            yield return new WaitForSeconds(fpo.sequenceDelay);
        }

        if (fpo.OnComplete != null)
        {
            fpo.OnComplete.Invoke();
        }
    }

	IEnumerator DelayExplosionSpawn(RectTransform start, RectTransform end, Sprite icon, FlowParticleOptions options, FlowParticleExplosionOptions explosionOptions)
	{
		FlowParticleOptions fpo = (options == null) ? _defaultOptions : options;

		for (int i = 0; i < fpo.sequenceNumber; i++)
		{
			FlowParticleManager.SpawnFlowParticle(start, end, icon, fpo, explosionOptions);

            // Unlike DelaySpawn, this waits only for a positive delay, so a zero delay spawns the
            // whole burst in one frame.
            if (fpo.sequenceDelay > 0.0f)
			{
				yield return new WaitForSeconds(fpo.sequenceDelay);
			}
		}

		if (fpo.OnComplete != null)
		{
			fpo.OnComplete.Invoke();
		}
	}

}
