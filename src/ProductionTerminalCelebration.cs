/*
 * Plays the tier-up celebration by activating the object and writing "T" plus the tier into the
 * title and its shadow. It then lists one unlock name per line and starts the particles and the
 * "Celebration" animator state.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ProductionTerminalCelebration : MonoBehaviour
{
	public const string TIER_UNLOCK_LOC_HASH = "BEF50C79BB3A031343EAD88C8C0FFB280BD7B5D8BBFF6C81638ACE758A1871AE";
	public const string NEW_TECH_LOC_HASH = "A28426F56582551A3A600DF9CF6E802B21752D890479AE1FFA903EB40F489D3D";

	[SerializeField]
	public TextMesh mainTitle;

	[SerializeField]
	public TextMesh mainTitleDropshadow;

	[Space(10f)]
	[SerializeField]
	public TextMesh newTech;

	[SerializeField]
	public TextMesh newTechDropShadow;

	[Space(10f)]
	[SerializeField]
	public ParticleSystem celebrationVFX;

	[Space(10f)]
	[SerializeField]
	public Animator textAnimator;

	public void Play(int tier, List<Unlock> newTechs)
	{
		gameObject.SetActive(true);
		mainTitle.text = mainTitleDropshadow.text = "T" + tier;
		// An empty list gives an empty string, but a null list throws in Select.
		newTech.text = newTechDropShadow.text = string.Join("\n", newTechs.Select(unlock => unlock.unlockName));
		celebrationVFX.Play();
		textAnimator.Play("Celebration");
	}
}
