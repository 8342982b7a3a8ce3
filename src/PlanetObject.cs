/*
 * Base class for turrets placed on the planet: Awake caches the transform, the CustomizeCheck
 * child and all child sprite renderers, which the customize and select methods toggle. Subclasses
 * override Awake (calling base first), Upgrade, FireStart and FireStop, and can extend selection
 * through SelectThisAdd and UnSelectThisAdd.
 */
using DG.Tweening;
using UnityEngine;

public class PlanetObject : MonoBehaviour
{
	[HideInInspector]
	public Transform transform;
	public Transform customizeCheck;
	public ETURRET myTurretType;

	[HideInInspector]
	public SpriteRenderer[] spriteRenderers;

	/// <summary>
	/// Subclasses read this in FireStart to decide whether to add the buff damage bonus.
	/// </summary>
	public bool iHaveBuff;

	private bool isCustomizeMode;


	/// <summary>
	/// Subclasses overwrite this from the saved level in FireStart.
	/// </summary>
	public float damage = 10;

	public virtual void Awake()
	{
		transform = GetComponent<Transform>();
		customizeCheck = transform.FindChild("CustomizeCheck");
		// Collected once here, so renderers added under the object later are not toggled.
		spriteRenderers = GetComponentsInChildren<SpriteRenderer>();
	}

	/// <summary>
	/// 커스터마이징 모드 On
	/// </summary>
	public void CustomizeModeOn()
	{
		isCustomizeMode = true;
		if (customizeCheck)
		{
			customizeCheck.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 커스터마이징 모드 Off
	/// </summary>
	public void CustomizeModeOff()
	{
		isCustomizeMode = false;
		if (customizeCheck)
		{
			customizeCheck.gameObject.SetActive(false);
		}
		foreach (SpriteRenderer renderer in spriteRenderers)
		{
			renderer.enabled = true;
		}
	}

	public void SelectThis()
	{
		// Hides the turret's sprites while it is selected; UnSelectThis and CustomizeModeOff show
		// them again.
		foreach (SpriteRenderer renderer in spriteRenderers)
		{
			renderer.enabled = false;
		}


		SelectThisAdd();
	}

	/// <summary>
	/// 터렛 터치 해제 
	/// </summary>
	public void UnSelectThis()
	{
		foreach (SpriteRenderer renderer in spriteRenderers)
		{
			renderer.enabled = true;
		}

		UnSelectThisAdd();
	}

	protected virtual void SelectThisAdd() {

	}

	protected virtual void UnSelectThisAdd() {
		
	}

	public virtual void Upgrade() { }
	public virtual void FireStart() { }
	public virtual void FireStop() { }
}
