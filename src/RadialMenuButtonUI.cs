/*
 * One button of a radial menu: it shows a resource icon with its localized name, toggles hover and
 * selected overlays through canvas group alpha, and turns its icon pivot to its slot on the
 * circle. Highlight and Select set isHighlighted, UnHighlight clears it, and Deselect leaves it as
 * it is.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public partial class RadialMenuButtonUI : MonoBehaviour
{
	// ### Instance Properties ###
	[SerializeField] public Image ringSection;

	[SerializeField] public Image ringSectionSelected;

	[SerializeField] public Image ringSectionHovering;

	[SerializeField] public CanvasGroup selectedGroup;

	[SerializeField] public CanvasGroup hoveringGroup;

	[SerializeField] public Transform iconPivot;

	[SerializeField] public Image resourceIcon;

	[SerializeField] public TextMeshProUGUI resourceName;


	public float arcSpacing;

	public                  bool    _isHighlighted;
	public bool isHighlighted
	{
		get {

			return _isHighlighted;
		}
	}

	// ### Private Methods ###
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void SetPositionInCircle(int positionInCircle, int numSpotsInCircle)
	{
		int maxDistFromCenter = numSpotsInCircle / 2;
		// Slots count back from the middle: with 8 spots slot 0 gives index 3 and, at arcSpacing
		// 45, a pivot angle of -135, read back as 225. For 5 spots RoundToInt(2.5) rounds to even,
		// giving 2.
		int index = Mathf.RoundToInt(numSpotsInCircle / 2f) - 1 -
					positionInCircle;
		iconPivot.localEulerAngles = new Vector3(0, 0, -(index * arcSpacing));

		// An eighth of a full turn in degrees, added to degrees below.
		float vertAngle = 360f / 8; // 45 offset

		for (int i = 0; i < 8; i++) {
			float outXfmAngle     = i * arcSpacing       + (arcSpacing / 2f);
			float outXfmAngleZero = (i * arcSpacing + 90) % 360;
			bool  doRotate        = (outXfmAngleZero >= 0 && outXfmAngleZero < 180);
			float rotAngle        = (iconPivot.localEulerAngles.z + 270) % 360;
			// With arcSpacing 45 the eight ranges starting at 22.5 + 45i do not overlap, so at
			// most one i matches and a rotAngle under 22.5 matches none.
			bool  nearRight       = rotAngle >= (outXfmAngle) && rotAngle < (outXfmAngle + arcSpacing);

			bool useExtraRotate  = (rotAngle < 45);
			bool rotateExtraWhen = ((outXfmAngleZero >= 0 && outXfmAngleZero < 45));
            
			float rotRatioRemaining = rotAngle % arcSpacing;

			// Continuing the example, rotAngle (225 + 270) % 360 = 135 falls in sector 2, whose
			// outXfmAngleZero is 180, so no 180 is added, rotRatioRemaining is 0 and div is set to
			// 45 - 22.5 = 22.5.
			if (nearRight) {
				div.transform.localEulerAngles = new Vector3(0, 0,
															 (doRotate ? 180f : 0f)+ vertAngle - ((arcSpacing*0.5f)-(rotRatioRemaining)));
			}
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(NamedSprite imageData)
	{
		// The name is looked up by the sprite's asset name.
		var localizedName = ItemLocalizationData.GetNameFor(imageData.sprite.name);

		resourceIcon.sprite                   = imageData.sprite;

		resourceName.text = localizedName.GetLocalizedString();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Set(ResourceInfo info)
	{
		var name = ItemLocalizationData.GetNameFor(info.name);

		resourceIcon.sprite = info.icon;
		
		resourceName.text = name.GetLocalizedString();
	}
	
	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Highlight()
	{
		_isHighlighted                      = true;
		hoveringGroup.alpha = 1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void UnHighlight()
	{
		_isHighlighted = false;
		hoveringGroup.alpha = 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Select()
	{
		_isHighlighted = true;
		selectedGroup.alpha = 1;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void Deselect()
	{
		selectedGroup.alpha = 0;
	}
}
