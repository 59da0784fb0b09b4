using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using I2.Loc;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	/// <summary>
	/// The first scene (OpeningSplash) as the engine loads it: the overseer placeholder and the overseer prefab it
	/// instantiates, with the data containers, the GUI root with its camera, splash, loading screen, menus and dialog,
	/// and the managers. Scene files aren't part of the project, so every serialized reference is filled the plainest
	/// way a scene holds it: a component on the same object, else a child object that holds one; a data asset is a new
	/// instance; strings, arrays and serializable classes are never null, as the engine's serializer leaves them.
	/// </summary>
	public static class FirstScene
	{
		// How deep the plainest scene goes below an object the boot chain reaches.
		const int MaxDepth = 5;

		static readonly Assembly GameAssembly = typeof(RROverseer).Assembly;
		static RROverseer overseerToMake;

		/// <summary>The scene that holds the automated mission tests' loader (it loads a level in the performance-testing mode).</summary>
		public const string MissionTestLoaderScene = "Automated Mission Test Loader";

		/// <summary>
		/// Loads the first scene; its objects wake up at once. Another scene can be named first, as the editor plays any
		/// scene: a gameplay scene's level (with the overseer's placeholder, as every scene holds), or the mission test loader.
		/// </summary>
		public static void Load(string sceneName = null)
		{
			SceneManager.SetFirstScene(sceneName ?? RRScene.OpeningSplash.GetName());

			GameObject overseerPrefab = GameObject.CreatePrefab("RROverseer");
			RROverseer overseer = overseerPrefab.AddComponent<RROverseer>();
			// The input devices are read before the menus, as the scene's script order has it.
			Child(overseerPrefab, typeof(GUIInputManager).Name).AddComponent<GUIInputManager>();
			GameObject guiRoot = Child(overseerPrefab, "GUI");
			guiRoot.AddComponent<GUIManager>();
			foreach (Type manager in new[] { typeof(AudioManager), typeof(RRCameraManager),
				typeof(SteamManager), typeof(DLCandEmailGUI), typeof(RRAchievementManager), typeof(RRStats),
				typeof(ImpactEffectsManager), typeof(RRSpawnPool) })
			{
				Child(overseerPrefab, manager.Name).AddComponent(manager);
			}
			// The start-up notices: each decides for itself whether it shows.
			Child(guiRoot, typeof(Windows32BitWarning).Name).AddComponent<Windows32BitWarning>();
			Child(guiRoot, typeof(MacTattieBogleWarning).Name).AddComponent<MacTattieBogleWarning>();
			Fill(overseer, overseerPrefab, 0);
			foreach (Component component in overseerPrefab.GetComponentsInChildren<Component>(true).ToArray())
			{
				Fill(component, component.gameObject, 1);
			}
			var mainMenu = (MainMenu)Get(guiRoot.GetComponent<GUIManager>(), "mainMenu");
			MainMenuCrashMessage crashMessage = Child(mainMenu.gameObject, typeof(MainMenuCrashMessage).Name).AddComponent<MainMenuCrashMessage>();
			Fill(crashMessage, crashMessage.gameObject, 2);
			SetData(overseer, guiRoot);

			overseerToMake = overseer;
			Online.FirstSceneObjects();
			if (sceneName == MissionTestLoaderScene) new GameObject("AutomatedMissionTestLoader", typeof(AutomatedMissionTestLoader)); // the loader alone
			else if (sceneName != null) Level.BuildFirst(sceneName);
			else if (!Online.DedicatedServer) Placeholder(); // the dedicated server's first scene holds its own (Online.Build)
		}

		/// <summary>The overseer's placeholder, which every scene holds: it makes the overseer when there is none.</summary>
		internal static void Placeholder()
		{
			var placeholderObject = new GameObject("RROverseerPlaceholder");
			placeholderObject.SetActive(false);
			RROverseerPlaceholder placeholder = placeholderObject.AddComponent<RROverseerPlaceholder>();
			Set(placeholder, "overseerPrefab", overseerToMake);
			placeholderObject.SetActive(true);
		}

		/// <summary>The data and settings a scene gives the objects that the boot chain reads.</summary>
		static void SetData(RROverseer overseer, GameObject guiRoot)
		{
			var gameModeData = (GameModeDataContainer)Get(overseer, "gameModeData");
			// The player's first weapon, and the one the player's actor starts with: a plain melee weapon.
			var firstWeapon = Prefabs.Of<SwingableMeleeWeapon>("defaultPlayerWeapon");
			firstWeapon.weaponDamageType = WeaponBase.WeaponDamageType.Blunt;
			Set(overseer.GeneralData, "defaultPlayerWeapon", firstWeapon);
			overseer.GeneralData.PlayerActorPrefab.startingWeapons[0] = firstWeapon;
			Set(overseer.GeneralData, "roadLayer", 18); // the road's layer, the one the road's nodes snap to online
			Weapons.SetData(overseer);

			// The campaigns' levels: each gameplay scene once, in order, but Full Spectrum Highway (the game's last level) last,
			// each drawing its mission from the scene's group A; the assassin's level in the middle.
			gameModeData.CampaignNormalData.levelSequence = RRSceneExtensions.GameplayScenes.OrderBy(scene => scene == RRScene.FullSpectrumHighway).Select(scene => new RRLevel(scene, RRMission.Group.A)).ToArray();
			gameModeData.CampaignHalloweenData.levelSequence = gameModeData.CampaignNormalData.levelSequence;
			gameModeData.CampaignNormalData.AssassinMissionLevelIndexToRepeatWhenFailed = 3;

			var guiManager = guiRoot.GetComponent<GUIManager>();
			Garage.SetData(overseer.GarageData);
			Story.SetData(overseer.StoryData);
			AI.SetData(overseer.AIData);
			Hud.SetData(overseer.GeneralData);
			Cameras.SetData(overseer.GeneralData);
			Tutorials.SetData(overseer);
			RagdollController ragdoll = overseer.GeneralData.RagdollPrefab; // baked, as the editor leaves it: its first pose kept, its limbs' goals set
			ragdoll.DEBUG_IsOptimized = true;
			Set(ragdoll, "DEBUG_OptimizeAnimGoals", true);
			Player.SendMessageTo(ragdoll, "OnValidate");
			SpawnPool.SetData(overseer.GetComponentInChildren<RRSpawnPool>(true), overseer.GetComponentInChildren<ImpactEffectsManager>(true), ragdoll);
			Achievements.SetData(overseer);
			Riding.SetData(overseer);
			Missions.SetData(overseer.GeneralData);
			Pickups.SetData(overseer);
			Store.SetData(overseer, (StoreMenu)Get(guiManager, "storeMenu"));
			SkillTrees.SetData(overseer, (UpgradesMenu)Get(guiManager, "upgradesMenu"));
			QuickRace.SetData(overseer.GeneralData);
			Credits.SetData(gameModeData, (CreditsMenu)Get(guiManager, "creditsMenu"));
			Online.SetData(overseer);
			// The bike selection holds a join region for each of the four local players.
			var bikeSelection = (BikeSelectionMenu)Get(guiManager, "bikeSelectionMenu");
			Set(bikeSelection, "playerRegions", Enumerable.Range(1, 4).Select(i =>
			{
				GUIPlayerJoinRegion region = Child(bikeSelection.gameObject, "playerRegion" + i).AddComponent<GUIPlayerJoinRegion>();
				Fill(region, region.gameObject, 1);
				return region;
			}).ToArray());
			Set(guiManager, "allPopups", guiRoot.GetComponentsInChildren<GUIPopup>(true));
			Set(guiManager, "allOverlays", guiRoot.GetComponentsInChildren<GUIOverlay>(true));
			foreach (GUIPopup popup in guiRoot.GetComponentsInChildren<GUIPopup>(true))
			{
				popup.enabled = false; // as GUIPopup.OnValidate leaves it in the scene
				// The plainest layout: each popup's buttons in a column, in the order the popup names them.
				GUIInteractable[] buttons = popup.GetComponentsInChildren<GUIInteractable>(true)
					.Where(b => !Above(b.transform).Any(t => t.GetComponent<GUIInteractable>() != null)).ToArray(); // a slider's arrows sit on it
				for (int i = 0; i < buttons.Length; i++)
				{
					buttons[i].transform.position = popup.transform.position + new Vector3(0f, -100f * i, 0f);
				}
			}
			foreach (TransitionIntoView transition in guiRoot.GetComponentsInChildren<TransitionIntoView>(true))
			{
				Set(transition, "targetCamera", Get(Get(guiManager, "guiCamera"), "cachedCamera")); // the GUI's camera, which the popups fly into view of
			}
			GameObject dlcGui = overseer.GetComponentInChildren<DLCandEmailGUI>(true).gameObject;
			dlcGui.AddComponent<Canvas>(); // its uGUI texts are drawn on a canvas
			// The e-mail catcher and the name-a-character screen are offered; the studio's web server and Steam ownership decide.
			dlcGui.GetComponent<DLCandEmailGUI>().AllowEmailCatcher = true;
			dlcGui.GetComponent<DLCandEmailGUI>().AllowNameACharacterDLCGUI = true;
			foreach (JpegViewer viewer in guiRoot.GetComponentsInChildren<JpegViewer>(true))
			{
				Set(viewer, "numberOfFrames", 240); // the cutscene's art isn't here: eight seconds of blank frames
			}
			foreach (GUIMenu menu in guiRoot.GetComponentsInChildren<GUIMenu>(true))
			{
				Set(menu, "navBarButtons", NavBarButtonsOf(menu.GetType()));
			}
			foreach (UITweener tween in guiRoot.GetComponentsInChildren<UITweener>(true))
			{
				tween.enabled = false; // tweens wait to be played
			}

			// The key-rebinding list's rows are rows of its scroll view's grid, the template among them.
			var rebindingMenu = (RebindingMenu)Get(guiManager, "rebindingMenu");
			var rowTemplate = (GUIRebindingListItem)Get(rebindingMenu, "listItemTemplate");
			rowTemplate.transform.SetParent(((GUIScrollView)Get(rebindingMenu, "scrollView")).grid.transform, false);
			rowTemplate.gameObject.AddComponent<GUIScrollViewItem>();
			// The quick-race list's rows are rows of a grid under its menu, the template among them; the menu is hidden in the
			// scene, so the grid lays out the rows when it first shows.
			var quickRaceMenu = (QuickRaceLevelSelectMenu)Get(guiManager, "quickRaceLevelSelectMenu");
			quickRaceMenu.gameObject.SetActive(false);
			var raceTemplate = (GUIQuickRaceListItem)Get(quickRaceMenu, "listItemTemplate");
			GameObject raceGrid = Child(quickRaceMenu.gameObject, "grid");
			raceGrid.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
			raceTemplate.transform.SetParent(raceGrid.transform, false);

			// The opening cutscene's video and overlay start hidden: the cutscene fades them in, then out.
			var cutscene = (OpeningCutscene)Get(guiManager, "openingCutsceneMenu");
			((UIWidget)Get(cutscene, "videoAnimator")).alpha = 0f;
			((UIWidget)Get(cutscene, "overlayAnimator")).alpha = 0f;
			foreach (string widget in new[] { "videoAnimator", "overlayAnimator" })
			{
				var fade = ((UIWidget)Get(cutscene, widget)).gameObject.AddComponent<TweenAlpha>(); // its fade, from hidden to shown and back
				fade.from = 0f;
				fade.enabled = false;
			}

			SplashScreenControl splash = (SplashScreenControl)Get(guiManager, "splashScreenControl");
			Set(splash, "ScreenDisplayDuration", 2f);
			Set(splash, "FadeDuration", 0.5f);
			Set(splash, "SplashScreens", new List<UIPanel> { Child(splash.gameObject, "SplashScreen").AddComponent<UIPanel>() });

			// One video-options quality step for each of the engine's quality levels.
			var videoOptions = (VideoOptionsMenu)Get(guiManager, "videoOptionsMenu");
			// The game's default settings are the step of its default quality level; lower steps shade nearer and use
			// smaller textures (texture quality 0 is the highest of the four the menu names).
			var defaults = new SavedDataManager.GameSettings();
			Set(videoOptions, "qualityMacroSettings", Enumerable.Range(0, QualitySettings.names.Length)
				.Select(i => new VideoOptionsMenu.CachedSettings { qualityIndex = i, shadowDist = i * defaults.shadowDistance / defaults.qualityLevelMacro,
					textureQual = Mathf.Clamp(defaults.qualityLevelMacro - i + defaults.textureQuality, 0, 3), antialiasing = defaults.antialiasing, rearView = defaults.rearView }).ToArray());

			var quality = overseer.GetComponentInChildren<QualitySettingsManager>(true);
			Set(quality, "qualityLevels", QualitySettings.names.Select(n => new QualitySettingsManager.QualityLevel()).ToArray());
		}

		/// <summary>A menu's nav bar has the buttons whose handlers the menu has.</summary>
		static GUINavBar.NavType[] NavBarButtonsOf(Type menu)
		{
			var handlers = new[]
			{
				new KeyValuePair<string, GUINavBar.NavType>("BackClicked", GUINavBar.NavType.Back),
				new KeyValuePair<string, GUINavBar.NavType>("ContinueClicked", GUINavBar.NavType.Continue),
				new KeyValuePair<string, GUINavBar.NavType>("RetryClicked", GUINavBar.NavType.Retry),
				new KeyValuePair<string, GUINavBar.NavType>("DoneClicked", GUINavBar.NavType.Done),
				new KeyValuePair<string, GUINavBar.NavType>("LeftTabClicked", GUINavBar.NavType.TabLeft_Instruction),
				new KeyValuePair<string, GUINavBar.NavType>("RightTabClicked", GUINavBar.NavType.TabRight_Instruction),
			};
			return handlers.Where(h => menu.GetMethod(h.Key, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).DeclaringType != typeof(GUIMenu))
				.Select(h => h.Value).ToArray();
		}

		/// <summary>
		/// Fills the null serialized fields of an object of the scene (a component, a data asset, or a serializable
		/// class inside one of them), the plainest way a scene holds them; owner is the object it lives on, if any.
		/// </summary>
		internal static void Fill(object target, GameObject owner, int depth)
		{
			foreach (FieldInfo field in SerializedFields(target.GetType()))
			{
				if (field.Name.StartsWith("debug", StringComparison.OrdinalIgnoreCase)) continue; // the developers' test helpers stay empty
				if (field.IsDefined(typeof(BradaNo.Tools.Presentation.LayerFieldAttribute))) continue; // layers keep what the object makes of them
				object value = field.GetValue(target);
				Type type = field.FieldType;
				if (type == typeof(string))
				{
					if (value == null) field.SetValue(target, "");
				}
				else if (type.IsArray)
				{
					if (value == null) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
				}
				else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
				{
					if (value == null) field.SetValue(target, Activator.CreateInstance(type));
				}
				else if (typeof(Component).IsAssignableFrom(type) && (field.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase) || owner == null)) // a data asset names prefabs
				{
					if ((value as UnityEngine.Object) == null && !type.IsAbstract) field.SetValue(target, Prefabs.Of(type, field.Name));
				}
				else if (typeof(Component).IsAssignableFrom(type))
				{
					if ((value as UnityEngine.Object) == null && owner != null) field.SetValue(target, ComponentFor(owner, type, field.Name, depth, target));
				}
				else if (type == typeof(GameObject) && field.Name.EndsWith("Prefab", StringComparison.OrdinalIgnoreCase))
				{
					if ((value as UnityEngine.Object) == null) field.SetValue(target, Prefabs.Of<Transform>(field.Name).gameObject);
				}
				else if (type == typeof(GameObject))
				{
					if ((value as UnityEngine.Object) == null && owner != null && depth < MaxDepth)
					{
						GameObject child = Child(owner, field.Name);
						field.SetValue(target, child);
						if (Prefabs.Building)
						{
							foreach (Type part in Prefabs.PartsLookedUpBeside(child.transform, field.Name)) AddRequired(child, part, true);
							foreach (Component part in child.GetComponents<Component>()) if (!(part is Transform)) Fill(part, child, depth + 1);
						}
					}
				}
				else if (typeof(ScriptableObject).IsAssignableFrom(type))
				{
					if ((value as UnityEngine.Object) == null && !type.IsAbstract)
						field.SetValue(target, ScriptableObject.CreateInstance(type, asset => { asset.name = field.Name; Fill(asset, null, depth + 1); }));
				}
				else if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite) || type == typeof(Material) || type == typeof(AudioClip))
				{
					if ((value as UnityEngine.Object) == null) field.SetValue(target, Prefabs.BlankArt(type, field.Name));
				}
				else if (type == typeof(LocalizedString))
				{
					if (((LocalizedString)value).Value == "") field.SetValue(target, TermFor(field.Name));
				}
				else if (type.IsValueType && !type.IsEnum && type.Assembly == GameAssembly && type.IsDefined(typeof(SerializableAttribute), false))
				{
					if (depth < MaxDepth) { Fill(value, owner, depth + 1); field.SetValue(target, value); } // the boxed copy, filled
				}
				else if (type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null
					&& !type.FullName.StartsWith("System.")) // the engine serializes no dictionaries or other collections but lists
				{
					if (value == null) field.SetValue(target, value = Activator.CreateInstance(type));
					if (depth < MaxDepth) Fill(value, owner, depth + 1);
				}
			}
		}

		/// <summary>
		/// The text a scene gives a localized string: the game's own term whose name the field's names (yesText: GUI_Button/Yes),
		/// else the field's name as plain text.
		/// </summary>
		static LocalizedString TermFor(string fieldName)
		{
			string name = Regex.Replace(fieldName, "(Text|Label|String|Term)$", "");
			string term = typeof(ScriptLocalization).GetNestedTypes()
				.SelectMany(category => category.GetProperties(BindingFlags.Static | BindingFlags.Public).Select(p => category.Name + "/" + p.Name))
				.FirstOrDefault(t => t.Substring(t.IndexOf('/') + 1).Equals(name, StringComparison.OrdinalIgnoreCase));
			return term == null ? PlainText(fieldName) : Text(term, false);
		}

		/// <summary>A localized string that holds plain text, as a scene may give one.</summary>
		internal static LocalizedString PlainText(string text)
		{
			return Text(text, true);
		}

		static LocalizedString Text(string value, bool isUnlocalized)
		{
			object text = new LocalizedString();
			Set(text, "value", value);
			Set(text, "isUnlocalized", isUnlocalized);
			return (LocalizedString)text;
		}

		/// <summary>
		/// The component a scene gives a field: the one on the same object (but the component itself: a component's
		/// field names another one), else in a prefab its one part of the game's of that type, else a child object holding one.
		/// </summary>
		internal static Component ComponentFor(GameObject owner, Type type, string name, int depth, object target = null)
		{
			// A prefab's named places, bodies and colliders (Transform, Rigidbody and Collider fields) are objects of their own.
			bool ownObject = Prefabs.Building && (type == typeof(Transform) || typeof(Rigidbody).IsAssignableFrom(type) || typeof(Collider).IsAssignableFrom(type));
			Component existing = ownObject ? null : owner.GetComponents(type).FirstOrDefault(c => c != (target as Component));
			if (existing == null && Prefabs.Building && type.Assembly == GameAssembly)
				existing = owner.transform.root.GetComponentsInChildren(type, true).FirstOrDefault(c => c != (target as Component));
			if (existing != null) return existing;
			if (depth >= MaxDepth || type.IsAbstract || !IsScenePart(type, depth)) return null;
			GameObject child = Child(owner, name);
			Component component = type == typeof(Transform) ? child.transform : child.AddComponent(type == typeof(Collider) ? typeof(BoxCollider) : type); // a collider has a shape
			AddRequired(child, type);
			if (Prefabs.Building)
				foreach (Type part in Prefabs.PartsLookedUpBeside(component, name)) AddRequired(child, part, true);
			foreach (Component part in child.GetComponents<Component>())
			{
				if (!(part is Transform)) Fill(part, child, depth + 1);
			}
			return component;
		}

		/// <summary>
		/// The first scene holds no riders, bikes, cars or missions: those come with a level. A prefab holds its own
		/// parts, but not the actors, missions and cameras it is linked to at run time, nor the bikes, riders, helmets,
		/// weapons, health trackers and ragdolls that are prefabs of their own, nor the parts of online play, nor a road's replacement.
		/// </summary>
		static bool IsScenePart(Type type, int depth)
		{
			if (Prefabs.Building) return !new[] { typeof(RRParticipant), typeof(RRMission), typeof(RRCamera), typeof(RRBikeAttributes),
				typeof(RRRiderAttributes), typeof(Helmet), typeof(WeaponBase), typeof(PlayerCombatController), typeof(AICombatControllerBase), typeof(HealthTracker),
				typeof(RagdollController), typeof(UnityEngine.Networking.NetworkBehaviour), typeof(OnlineMultiplayerController), // online parts come with online play
				typeof(MainRoadReplacement) }.Any(t => t.IsAssignableFrom(type)); // a mission replaces the road only where a level says so
			return !new[] { typeof(RRParticipant), typeof(RRPlayer), typeof(RRBike), typeof(RRMission), typeof(RRCamera),
				typeof(HealthTracker), typeof(WeaponBase), typeof(RRRiderAttributes), typeof(RRBikeAttributes),
				typeof(PlayerCombatController), typeof(GeneralCombatController), typeof(WeaponSelector) }.Any(t => t.IsAssignableFrom(type));
		}

		/// <summary>Adds the components that a component's [RequireComponent] asks for.</summary>
		internal static void AddRequired(GameObject go, Type type, bool withType = false)
		{
			if (withType && go.GetComponent(type) == null) go.AddComponent(type);
			// What the scene puts beside a component that reaches it with GetComponent(InParent):
			if (type == typeof(TweenClipping) && go.GetComponent<UIPanel>() == null) go.AddComponent<UIPanel>(); // it clips its panel
			if (type == typeof(JpegViewer) && go.GetComponent<UITexture>() == null) go.AddComponent<UITexture>(); // it shows its frames
			foreach (Type required in RequiredTypes(type))
			{
				if (go.GetComponent(required) == null && !required.IsAbstract) go.AddComponent(required);
			}
		}

		static IEnumerable<Type> RequiredTypes(Type type)
		{
			return type.GetCustomAttributesData()
				.Concat(BaseTypes(type).SelectMany(t => t.GetCustomAttributesData()))
				.Where(a => a.AttributeType == typeof(RequireComponent))
				.Select(a => (Type)a.ConstructorArguments[0].Value);
		}

		static IEnumerable<Transform> Above(Transform transform)
		{
			for (Transform t = transform.parent; t != null; t = t.parent) yield return t;
		}

		static IEnumerable<Type> BaseTypes(Type type)
		{
			for (Type t = type.BaseType; t != null; t = t.BaseType) yield return t;
		}

		static IEnumerable<FieldInfo> SerializedFields(Type type)
		{
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
			{
				if (t.Namespace == "UnityEngine") continue;
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool serialized = field.IsPublic ? !field.IsDefined(typeof(NonSerializedAttribute)) : field.GetCustomAttribute<SerializeField>() != null;
					if (serialized && !field.IsInitOnly) yield return field;
				}
			}
		}

		internal static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		internal static object Get(object target, string field)
		{
			return FindField(target.GetType(), field).GetValue(target);
		}

		internal static void Set(object target, string field, object value)
		{
			FindField(target.GetType(), field).SetValue(target, value);
		}

		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo field = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
				if (field != null) return field;
			}
			throw new MissingFieldException(type.Name, name);
		}
	}
}
