/*
 * Keeps one shared copy of each animated material, built from inspector prefab materials in Awake,
 * and hands them out through the static instance so every renderer of a kind shares a single
 * material. Update then animates those copies once per frame. It drives a highlight pulse on menu
 * time and copies the Menu's logic and steam plane alpha only when those values change. Pipe and
 * belt scrolling run on game time only while the clock is not paused. Awake must run before any
 * static Assign or MaterialFor call, since they all read the instance it sets.
 */
using System;
using UnityEngine;

/// <summary>
/// Center for assigning materials to meshes and other renderers. We do this for real time animation over related objects
/// to avoid replicated game object updates or inefficient material instancing.
/// </summary>
#pragma warning disable 0618
public class MaterialManager : MonoBehaviour {
	//mana showing whatever the real mana state is
	public Material manaMaterialPrefab;
	/// <summary>
	/// Animated mana material: the only one whose _Anim advances each frame, and the fallback for
	/// non-element types in AssignToMana and AssignToManaHighlight.
	/// </summary>
	private Material manaMaterial;

	/// <summary>
	/// Per-element copies of the mana prefab tinted from ColorManager; Update sets their _MainAlpha
	/// but not their _Anim.
	/// </summary>
	private Material fireMaterial;
	private Material waterMaterial;
	private Material earthMaterial;
	private Material airMaterial;

	//mana showing static (off) state
	private Material manaMaterialStatic;
	//mana showing animated (active) state (tex coords are animated)
	private Material manaMaterialStaticActive;

	//highlight mode
	public Material manaHighlightMaterial;
	private Material manaGlowHighlightMaterial;

	/// <summary>
	/// Copies of manaHighlightMaterial with emission fixed in Awake; Update pulses the element
	/// ones' _Color, and the steam one only follows the steam alpha.
	/// </summary>
	private Material steamHighlightMaterial;
	private Material fireHighlightMaterial;
	private Material waterHighlightMaterial;
	private Material earthHighlightMaterial;
	private Material airHighlightMaterial;

	/// <summary>
	/// Phase of the highlight pulse, kept between 0 and 1 by Update so the sine completes one cycle
	/// per menu-time second.
	/// </summary>
	private float manaHighlightAnimation = 0.0f;
	//mana/element sprite
	public Material manaSpriteMaterialPrefab;
	private Material manaSpriteMaterial;

	//special rail blue material
	public Material poweredRailMaterial; //useful catch all for anything run off mana button / water power

	//special gem material
	public Material baseGemMaterial;

	//steam pipe matches manaMaterial
	public Material steamPipeMaterialPrefab;
	private Material steamPipeMaterial;

	//belts
	public Material beltMaterialPrefab;
	public Material beltClothMaterialPrefab;
	public Material beltMagicMaterialPrefab;
	/// <summary>
	/// Metal belts scroll at twice this value per game second, cloth belts at this value, and magic
	/// belts at four times it.
	/// </summary>
	public float beltSpeed = 1.05f; //how fast in "units" per second (1 unit = 1 belt block length of 1 meter)


	/// <summary>
	/// Each belt kind has a normal and a vertically mirrored copy given the same offset, so the
	/// mirrored texture scrolls the opposite way along the mesh.
	/// </summary>
	private Material beltMaterialInstance;
	private Material beltMaterialInstanceInverted;
	private Material beltClothMaterialInstance;
	private Material beltClothMaterialInstanceInverted;
	private Material beltMagicMaterialInstance;
	private Material beltMagicMaterialInstanceInverted;


	/// <summary>
	/// Set in Awake and read by every static method; null before that.
	/// </summary>
	private static MaterialManager instance;

	//storing animation state for belts and pipes
	float beltOffset;
	float beltOffsetCloth;
	float beltOffsetMagic;
	/// <summary>
	/// The pipe phase and belt offsets are wrapped with modulo each frame, so they stay small
	/// however long the game runs.
	/// </summary>
	float pipeAnimation;

	//debug materials
	public Material debugMaterialPrefab;
	/// <summary>
	/// Runtime-only tinted copies of debugMaterialPrefab created in Awake; NonSerialized keeps
	/// Unity from saving or showing them as inspector fields.
	/// </summary>
	[NonSerialized]
	public Material debugWhite;
	[NonSerialized]
	public Material debugGrey;
	[NonSerialized]
	public Material debugYellow;
	[NonSerialized]
	public Material debugCyan;
	[NonSerialized]
	public Material debugMagenta;
	[NonSerialized]
	public Material debugBlue;
	[NonSerialized]
	public Material debugRed;
	[NonSerialized]
	public Material debugGreen;

	//logic
	public Material logicPlaneMaterialPrefab;
	/// <summary>
	/// Its _MainAlpha changes only through SetLogicMaterialAnimation, not in Update.
	/// </summary>
	private Material logicPlaneMaterialInstance;

	public Material logicTransparentPrefab;
	/// <summary>
	/// Colored once in Awake from ColorManager; nothing here changes them afterwards.
	/// </summary>
	[NonSerialized]
	public Material logicTransparentOn;
	[NonSerialized]
	public Material logicTransparentOff;

	public Material accessIn;
	public Material accessOut;
	public Material accessInOut;
	public Material logicOn;
	public Material logicOff;

	public Material logicOR;
	public Material logicAND;
	public Material logicNOT;
	public Material logicNOR;
	public Material logicNAND;
	public Material logicXOR;

	public Material signalGateOpen;
	public Material signalGateClosed;

	//grid
	public Material previewTileValid;
	public Material previewTileSolid;
	/// <summary>
	/// Created in Awake as copies of previewTileValid, recolored through PreviewTileColorProperty.
	/// </summary>
	[NonSerialized]
	public Material previewTileGlowing;
	[NonSerialized]
	public Material previewTileHydrated;

	/// <summary>
	/// Names the property Awake writes the preview tile tints to; it is a mutable static, so a
	/// change before Awake changes which property gets the color.
	/// </summary>
	public static string PreviewTileColorProperty = "_Color";

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static MaterialManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Starting at -1 makes the first Update see a change, unless Menu reports exactly -1, and push
	/// current values; afterwards materials are touched only on change.
	/// </summary>
	float lastLogicAnimationValue = -1.0f;
	float lastSteamAnimationValue = -1.0f;
	void Awake () {
		// new Material copies the prefab, so property changes here leave the prefab asset itself
		// untouched.
		manaMaterial = new Material (manaMaterialPrefab);
		manaMaterial.SetFloat ("_AnimBrightness", 1.0f);
		manaMaterial.name = "Mana Animated";

		manaMaterialStatic = new Material (manaMaterialPrefab);
		// Brightness 0.25 versus 1.0 is the only difference between the inactive and active static
		// mana materials; Update animates neither.
		manaMaterialStatic.SetFloat ("_AnimBrightness", 0.25f); //mana static material
		manaMaterialStatic.name = "Mana Static Inactive";

		manaMaterialStaticActive = new Material (manaMaterialPrefab);
		manaMaterialStaticActive.SetFloat ("_AnimBrightness", 1.0f); //mana static material
		manaMaterialStaticActive.name = "Mana Static Active";

		fireMaterial = new Material (manaMaterialPrefab);
		fireMaterial.SetFloat ("_AnimBrightness", 1.0f);
		fireMaterial.SetColor ("_Color", ColorManager.elementFireColor);

		waterMaterial = new Material (manaMaterialPrefab);
		waterMaterial.SetFloat ("_AnimBrightness", 1.0f);
		waterMaterial.SetColor ("_Color", ColorManager.waterColor);

		earthMaterial = new Material (manaMaterialPrefab);
		earthMaterial.SetFloat ("_AnimBrightness", 1.0f);
		earthMaterial.SetColor ("_Color", ColorManager.elementEarthColor);

		airMaterial = new Material (manaMaterialPrefab);
		airMaterial.SetFloat ("_AnimBrightness", 1.0f);
		airMaterial.SetColor ("_Color", ColorManager.elementAirColor);

		waterHighlightMaterial = new Material (manaHighlightMaterial);
		waterHighlightMaterial.SetColor ("_EmissionColor", ColorManager.elementWaterColor);

		fireHighlightMaterial = new Material (manaHighlightMaterial);
		fireHighlightMaterial.SetColor ("_EmissionColor", ColorManager.elementFireColor);

		earthHighlightMaterial = new Material (manaHighlightMaterial);
		earthHighlightMaterial.SetColor ("_EmissionColor", ColorManager.elementEarthColor);

		airHighlightMaterial = new Material (manaHighlightMaterial);
		airHighlightMaterial.SetColor ("_EmissionColor", ColorManager.elementAirColor);

		steamHighlightMaterial = new Material (manaHighlightMaterial);
		steamHighlightMaterial.SetColor ("_EmissionColor", Color.white);

		manaSpriteMaterial = new Material (manaSpriteMaterialPrefab);

		manaGlowHighlightMaterial = new Material (manaHighlightMaterial);
		manaGlowHighlightMaterial.SetColor ("_Color", Color.white);
		manaGlowHighlightMaterial.SetColor ("_EmissionColor", Color.white);

		steamPipeMaterial = new Material (steamPipeMaterialPrefab);

		previewTileGlowing = new Material (previewTileValid);
		previewTileGlowing.SetColor (PreviewTileColorProperty, new Color (1.0f, 0.95f, 0.0f, 0.62f));

		previewTileHydrated = new Material (previewTileValid);
		previewTileHydrated.SetColor (PreviewTileColorProperty, new Color (0.0f, 0.34f, 1.0f, 0.64f));

		beltMaterialInstance = new Material (beltMaterialPrefab);
		beltMaterialInstance.name = "Metal Belt";
		beltMaterialInstanceInverted = new Material (beltMaterialPrefab);
		beltMaterialInstanceInverted.name = "Metal Belt Inverted";
		// A texture scale of -1 on y mirrors the belt texture vertically.
		beltMaterialInstanceInverted.mainTextureScale = new Vector2 (1.0f, -1.0f);

		beltClothMaterialInstance = new Material (beltClothMaterialPrefab);
		beltClothMaterialInstance.name = "Cloth Belt";
		beltClothMaterialInstanceInverted = new Material (beltClothMaterialPrefab);
		beltClothMaterialInstanceInverted.name = "Cloth Belt Inverted";
		beltClothMaterialInstanceInverted.mainTextureScale = new Vector2 (1.0f, -1.0f);

		beltMagicMaterialInstance = new Material (beltMagicMaterialPrefab);
		beltMagicMaterialInstance.name = "Magic Belt";
		beltMagicMaterialInstanceInverted = new Material (beltMagicMaterialPrefab);
		beltMagicMaterialInstanceInverted.name = "Magic Belt Inverted";
		beltMagicMaterialInstanceInverted.mainTextureScale = new Vector2 (1.0f, -1.0f);

		// From here on the static Assign and MaterialFor methods resolve to this component's
		// materials.
		instance = this;


		logicPlaneMaterialInstance = new Material (logicPlaneMaterialPrefab);
		debugBlue = new Material (debugMaterialPrefab);
		debugBlue.color = Color.blue;
		debugCyan = new Material (debugMaterialPrefab);
		debugCyan.color = Color.cyan;
		debugGrey = new Material (debugMaterialPrefab);
		debugGrey.color = Color.grey;
		debugMagenta = new Material (debugMaterialPrefab);
		debugMagenta.color = Color.magenta;
		debugWhite = new Material (debugMaterialPrefab);
		debugWhite.color = Color.white;
		debugYellow = new Material (debugMaterialPrefab);
		debugYellow.color = Color.yellow;
		debugRed = new Material (debugMaterialPrefab);
		debugRed.color = Color.red;
		debugGreen = new Material (debugMaterialPrefab);
		debugGreen.color = Color.green;

		logicTransparentOn = new Material (logicTransparentPrefab);
		logicTransparentOn.color = ColorManager.logicTransparentOn;
		logicTransparentOff = new Material (logicTransparentPrefab);
		logicTransparentOff.color = ColorManager.logicTransparentOff;
	}

	void Update()
	{
		// The phase wraps by subtracting 1, so c swings between 0.4 and 0.6: phase 0.25 gives
		// sin(π/2)·0.1 + 0.5 = 0.6.
		manaHighlightAnimation += TimeManager.deltaMenuTime;
		if (manaHighlightAnimation > 1.0f) {
			manaHighlightAnimation -= 1.0f;
		}
		float c = Mathf.Sin (manaHighlightAnimation * Mathf.PI * 2.0f) * 0.1f + 0.5f;
		// The sprite material takes the logic alpha as the alpha of a white color rather than
		// through _MainAlpha.
		if (Menu.Instance.logicPlaneAnimation != lastLogicAnimationValue) {
			lastLogicAnimationValue = Menu.Instance.logicPlaneAnimation;
			Color clightAdditive = new Color (1f, 1f, 1f, lastLogicAnimationValue);
			manaMaterial.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			fireMaterial.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			waterMaterial.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			earthMaterial.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			airMaterial.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			manaMaterialStatic.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			manaMaterialStaticActive.SetFloat ("_MainAlpha", lastLogicAnimationValue);
			manaSpriteMaterial.color = clightAdditive;
		}
		// Element highlights pulse only while the logic alpha is above zero and keep their last
		// color at zero. Multiplying a Color by c also scales alpha, so alpha is rebuilt from the
		// logic value.
		if (lastLogicAnimationValue > 0.0f) {
			Color cwater = ColorManager.elementWaterColor * c;
			Color cfire = ColorManager.elementFireColor * c;
			Color cearth = ColorManager.elementEarthColor * c;
			Color cair = ColorManager.elementAirColor * c;
			waterHighlightMaterial.SetColor ("_Color", new Color (cwater.r, cwater.g, cwater.b, lastLogicAnimationValue));
			fireHighlightMaterial.SetColor ("_Color", new Color (cfire.r, cfire.g, cfire.b, lastLogicAnimationValue));
			earthHighlightMaterial.SetColor ("_Color", new Color (cearth.r, cearth.g, cearth.b, lastLogicAnimationValue));
			airHighlightMaterial.SetColor ("_Color", new Color (cair.r, cair.g, cair.b, lastLogicAnimationValue));
		}
		// Steam pipe and steam highlight alpha follow Menu.steamPlaneAnimation, again only when it
		// changes.
		if (Menu.Instance.steamPlaneAnimation != lastSteamAnimationValue) {
			lastSteamAnimationValue = Menu.Instance.steamPlaneAnimation;
			steamPipeMaterial.SetColor ("_Color", new Color (1f, 1f, 1f, lastSteamAnimationValue));
			steamHighlightMaterial.SetColor ("_Color", new Color (1.0f, 1.0f, 1.0f, lastSteamAnimationValue));
		}

		//only do this if the clock isn't paused
		if (!TimeManager.isPaused) {
			// The pipe phase advances two cycles per game second; paused frames skip all of this,
			// freezing pipes and belts.
			pipeAnimation += TimeManager.deltaGameTime * 2.0f;
			pipeAnimation = pipeAnimation % 1.0f;


			manaMaterial.SetFloat ("_Anim", pipeAnimation);


			// With beltSpeed 1.05 the metal offset grows 2.1 per second, so after 0.5 s it is 1.05
			// % 1 = 0.05.
			beltOffset += TimeManager.deltaGameTime * beltSpeed * 2.0f;
			beltOffset = beltOffset % 1.0f;

			beltMaterialInstance.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffset));
			beltMaterialInstanceInverted.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffset));

			beltOffsetCloth += TimeManager.deltaGameTime * beltSpeed;
			beltOffsetCloth = beltOffsetCloth % 1.0f;
			beltClothMaterialInstance.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffsetCloth));
			beltClothMaterialInstanceInverted.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffsetCloth));

			beltOffsetMagic += TimeManager.deltaGameTime * beltSpeed * 4.0f;
			beltOffsetMagic = beltOffsetMagic % 1.0f;
			beltMagicMaterialInstance.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffsetMagic));
			beltMagicMaterialInstanceInverted.SetTextureOffset ("_MainTex", new Vector2 (0.0f, beltOffsetMagic));
		}
	}

	/// <summary>
	/// Assigns to belt.
	/// </summary>
	/// <param name="type">Type.</param>
	/// <param name="r">The renderer.</param>
	public static void AssignToBelt(StructureType type, MeshRenderer r, bool inverted)
	{
		// Assigning sharedMaterial avoids a per-renderer copy; structure types other than the
		// three belts leave the renderer unchanged.
		if (type == StructureType.ConveyorBelt) {
			r.sharedMaterial = inverted ? instance.beltMaterialInstanceInverted : instance.beltMaterialInstance;
		} else if (type == StructureType.ConveyorBeltCloth) {
			r.sharedMaterial = inverted ? instance.beltClothMaterialInstanceInverted : instance.beltClothMaterialInstance;
		} else if (type == StructureType.ConveyorBeltMagic) {
			r.sharedMaterial = inverted ? instance.beltMagicMaterialInstanceInverted : instance.beltMagicMaterialInstance;
		}
	}


	/// <summary>
	/// Assigns to mana.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToMana(MeshRenderer r, ItemType elementType)
	{
		// Any type other than the four purified elements gets the plain animated mana material.
		if (elementType == ItemType.PurifiedFire) {
			r.sharedMaterial = instance.fireMaterial;
		}
		else if (elementType == ItemType.PurifiedWater) {
			r.sharedMaterial = instance.waterMaterial;
		}
		else if (elementType == ItemType.PurifiedEarth) {
			r.sharedMaterial = instance.earthMaterial;
		}
		else if (elementType == ItemType.PurifiedAir) {
			r.sharedMaterial = instance.airMaterial;
		} else {
			r.sharedMaterial = instance.manaMaterial;
		}
	}
	/// <summary>
	/// Assigns to steam highlight.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToSteamHighlight(MeshRenderer r)
	{
		r.sharedMaterial = instance.steamHighlightMaterial;
	}
	/// <summary>
	/// Assigns to mana highlight.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToManaHighlight(MeshRenderer r, ItemType elementType)
	{
		// Non-element types fall back to manaMaterial, not to a highlight material.
		if (elementType == ItemType.PurifiedFire) {
			r.sharedMaterial = instance.fireHighlightMaterial;
		}
		else if (elementType == ItemType.PurifiedWater) {
			r.sharedMaterial = instance.waterHighlightMaterial;
		}
		else if (elementType == ItemType.PurifiedEarth) {
			r.sharedMaterial = instance.earthHighlightMaterial;
		}
		else if (elementType == ItemType.PurifiedAir) {
			r.sharedMaterial = instance.airHighlightMaterial;
		} else {
			r.sharedMaterial = instance.manaMaterial;
		}
	}

	/// <summary>
	/// Assigns to mana static.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToManaStatic(MeshRenderer r)
	{
		r.sharedMaterial = instance.manaMaterialStatic;
	}

	/// <summary>
	/// Assigns to mana static active.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToManaStaticActive(MeshRenderer r)
	{
		r.sharedMaterial = instance.manaMaterialStaticActive;
	}

	/// <summary>
	/// Assigns to mana sprite.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToManaSprite(SpriteRenderer r)
	{
		r.sharedMaterial = instance.manaSpriteMaterial;
	}

	/// <summary>
	/// Assigns to steam pipe.
	/// </summary>
	/// <param name="r">The renderer.</param>
	public static void AssignToSteamPipe(MeshRenderer r)
	{
		// Only this assign method tolerates a null renderer.
		if (null != r) {
			r.sharedMaterial = instance.steamPipeMaterial;
		}
	}

	public static Material MaterialForHighlightType(HighlightType type)
	{
		// Input and Output reuse the access materials; any other type gets previewTileValid.
		switch (type) {
		case HighlightType.Glowing:
			return instance.previewTileGlowing;
		case HighlightType.Hydrated:
			return instance.previewTileHydrated;
		case HighlightType.Solid:
			return instance.previewTileSolid;
		case HighlightType.Input:
			return instance.accessIn;
		case HighlightType.Output:
			return instance.accessOut;
		default:
			return instance.previewTileValid;
		}
	}

	public static Material MaterialForAccess(AccessType type)
	{
		// Anything other than In or Out maps to accessInOut.
		switch (type) {
		case AccessType.In:
			return instance.accessIn;
		case AccessType.Out:
			return instance.accessOut;
		default:
			return instance.accessInOut;
		}
	}

	/// <summary>
	/// Unlike the Assign methods, these are instance methods, so callers reach them through
	/// Instance.
	/// </summary>
	public void AssignLogicMaterial(MeshRenderer r)
	{
		r.sharedMaterial = logicPlaneMaterialInstance;
	}
	/// <summary>
	/// Writes the logic plane alpha directly; Update never overrides this material.
	/// </summary>
	public void SetLogicMaterialAnimation(float p)
	{
		logicPlaneMaterialInstance.SetFloat ("_MainAlpha", p);
	}
}
#pragma warning restore 0618
