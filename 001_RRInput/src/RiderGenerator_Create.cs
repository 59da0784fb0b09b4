using System.Collections.Generic;
using System.Reflection;
using BradaNo.Tools;
using UnityEngine;
#if UNITY_EDITOR
using BradaNo.Tools.Editor;
#endif

#if UNITY_EDITOR
	#pragma warning disable 0618 // Unity has a ton of "Deprecated" functions that will give warnings when used. The Rider Maker is the only time we should use them, so we'll just ignore them for this class.
#endif

// Used to generate riders from an fbx, copying this generator's components, child objects and references onto it
public class RiderGenerator_Create : MonoBehaviour
{
	// VARIABLES
	#pragma warning disable 0414 // ignore "value is assigned but never read" warning for these variables
	[Tooltip( "The fbx or prefab that we want to give all of this canvas's components (rigidbodies, colliders, scripts, joints, etc) to. A prefab with his same name will then be generated and put in a folder." )]
	[SerializeField]
	private GameObject riderFbxToGiveComponents = null;

	// If the rider generator finds a list of riders, it will just generate a new version of these rider prefabs with the new fbx
	[SerializeField]
	private List<RRRiderAttributes> existingRidersToReplace = new List<RRRiderAttributes>();

	[Tooltip( "The skeletal system with all our ragdoll stuff and other objects. We'll copy all of this stuff over to the new character that we base on our fbx." )]
	[SerializeField]
	private GameObject originalRootSkeleton = null;

	[SerializeField]
	[Tooltip( "If enabled, the generator will use the prop bone values on this object rather than keeping the existing rider values" )]
	private bool copyPropBoneValuesFromGenerator = false;
	#pragma warning restore 0414

	// In case we want to create a different folder for it
	private const string destinationPath = "Assets/Prefabs/Riders/Generated Riders/";
	private const string riderMaterialPath = "Assets/Release/Riders/Riders/Rider Materials/";
	private GameObject fbxToTurnIntoRider;

	public void CreateNewRiderPrefabs()
	{
		if( existingRidersToReplace.Count > 0 )
		{
			foreach( RRRiderAttributes existingRider in existingRidersToReplace )
			{
				CreateNewRiderPrefab( existingRider );
			}
		}
		else
		{
			CreateNewRiderPrefab( null );
		}
	}

	private void CreateNewRiderPrefab( RRRiderAttributes existingRiderToReplace )
	{
		if( !Application.isEditor )
		{
			PDLogger.LogError( this, "The rider generator does not function outside of the Editor." );
			return;
		}

		// Copy the rider generator, so that it can de-activate this copy and create new riders at will. Instantiate so
		// that it's transform properties will be correct, since we'll copy it's settings to the new rider
		GameObject templateCopy = Instantiate( gameObject );
		var templateScript = templateCopy.GetComponent<RiderGenerator_Create>();

		// Generate a new rider from the fbx and give it all the values from our rider maker, re-referencing everything to itself.
		GameObject newRider = templateScript.MakeNewRider( riderFbxToGiveComponents, gameObject );

		if( newRider == null )
		{
			DestroyImmediate( templateCopy );
			return;
		}

		// Get rid of any "Generator" scripts left over from our copy of the copiable rider maker, since there shouldn't be Generator scripts on the rider prefabs in the game.
		DestroyImmediate( newRider.GetComponent<RiderGenerator_Create>() );
		DestroyImmediate( newRider.GetComponent<RiderGenerator_CopySettings>() );

		// Get rid of the new rider and the template copy.
		DestroyImmediate( newRider );
		DestroyImmediate( templateCopy );
	}

	private GameObject CopyRiderAttributes( RRRiderAttributes existingRiderToReplace, GameObject newRiderObject )
	{
		return null;
	}

	// VOIDS
	// Makes a new rider from the fbx, copying this generator's components, child objects and references onto it. Returns the new rider.
	private GameObject MakeNewRider( GameObject newRiderFBX, GameObject newRiderTemplate )
	{
		fbxToTurnIntoRider = newRiderFBX;

		if( fbxToTurnIntoRider == null )
		{
			PDLogger.LogWarning( this, "Your rider maker (blank canvas) prefab doesn't have an fbx assigned." );
			return null;
		}

		// Safety first!
		if( fbxToTurnIntoRider.GetComponent<RRRiderAttributes>() != null || fbxToTurnIntoRider.GetComponent<RiderAnimScript>() != null )
		{
			PDLogger.Log( this, "You placed a rider gameobject that already has the RiderAttributes script or RiderAnimScript into the Rider Maker. The Rider Maker is for making NEW riders from .fbx files!" );
			return null;
		}

		fbxToTurnIntoRider = Instantiate( fbxToTurnIntoRider, transform.position, transform.rotation );

		GiveFbxObjectsAppropriateLayers();
		CopyTopLevelComponents();
		TransferOverChildObjects();
		CopyRemainingComponents();
		MakeAllComponentReferencesLocalToNewCharacter();
		MakeAllGameObjectReferencesLocalToNewCharacter();
		CopyOverPhysicalMaterialsOnAllCollidersOfOriginalGenerator( newRiderTemplate );

		return fbxToTurnIntoRider;
	}

	private void GiveFbxObjectsAppropriateLayers()
	{
		// First, apply this gameobject's layer to the fbx parent
		fbxToTurnIntoRider.layer = gameObject.layer;

		// Get all our transforms in the template rider and fbx
		Transform[] srcObjects = gameObject.GetComponentsInChildren<Transform>();
		Transform[] dstObjects = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		string[] dstNames = new string[dstObjects.Length];
		for( int i = 0; i < dstObjects.Length; i++ )
		{
			dstNames[i] = dstObjects[i].name;
		}

		// Go through all the template objects, find them in the new rider, and give the layers to the new rider.
		foreach( Transform originalObject in srcObjects )
		{
			int dstIndex = dstNames.IndexOf( originalObject.name );
			if( dstIndex != -1 )
			{
				dstObjects[dstIndex].gameObject.layer = originalObject.gameObject.layer;
			}
		}
	}

	// As the name says, we copy any components the template rider maker has on it to the new rider we're creating.
	private void CopyTopLevelComponents()
	{
		string fbxName = fbxToTurnIntoRider.name;
		CopyComponents( GetComponents<Component>(), fbxToTurnIntoRider, true );

		// Preserve the fbx's original name
		fbxToTurnIntoRider.name = fbxName;
	}

	// Preserving the relative positions and hierarchical structure of the fbx, we copy gameObjects from the template onto the new rider
	private void TransferOverChildObjects()
	{
		// First, get the original & new children transforms.
		Transform[] original = originalRootSkeleton.GetComponentsInChildren<Transform>();
		Transform[] fbx = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		string[] fbxNames = new string[fbx.Length];
		for( int i = 0; i < fbx.Length; i++ )
		{
			fbxNames[i] = fbx[i].name;
		}

		foreach( Transform origTrans in original )
		{
			// Ignore the original object, which we've already copied
			if( origTrans == transform )
			{
				continue;
			}

			// If the new rider doesn't have an object with the old object's name
			if( !fbxNames.Contains( origTrans.name ) )
			{
				// We want to look up that object's parent's index...
				int parentIndex = fbxNames.IndexOf( origTrans.parent.name );
				// And if it exists in the new rider
				if( parentIndex != -1 )
				{
					// Store the original's position, and then parent it to the new rider's transform
					Vector3 posToPreserve = origTrans.localPosition;

					origTrans.parent = fbx[parentIndex];

					origTrans.localPosition = posToPreserve;
				}
			}
		}
	}

	// For all the duplicated objects between the template and new rider, transfer the template's components to the new rider
	private void CopyRemainingComponents()
	{
		Transform[] original = originalRootSkeleton.GetComponentsInChildren<Transform>();
		Transform[] fbx = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		string[] fbxNames = new string[fbx.Length];
		for( int i = 0; i < fbx.Length; i++ )
		{
			fbxNames[i] = fbx[i].name;
		}

		foreach( Transform origTrans in original )
		{
			// Ignore the original object, which we've already copied, then treat the body like we already have
			if( origTrans == transform )
			{
				continue;
			}

			if( origTrans.name == "body" )
			{
				continue;
			}

			// Index of the corresponding object in the copied rider
			int copiedIndex = fbxNames.IndexOf( origTrans.name );

			// If there is a corresponding object in the copied rider, copy over all the components that we haven't already copied
			if( copiedIndex != -1 )
			{
				CopyComponents( origTrans.GetComponents<Component>(), fbx[copiedIndex].gameObject, false );
			}
		}
	}

	// Removes all references to anything outside of the new rider, like scripts referencing the template rider's transform, rigidbodies, other scripts, etc.
	private void MakeAllComponentReferencesLocalToNewCharacter()
	{
		// Get all the transforms in the new fbx
		Transform[] transforms = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		string[] transformNames = new string[transforms.Length]; // converts transform array to names array so we can find the corresponding component in the new character
		for( int i = 0; i < transforms.Length; i++ )
		{
			transformNames[i] = transforms[i].name;
		}

		// Get all the components in all the children
		Component[] allComponents = fbxToTurnIntoRider.GetComponentsInChildren<Component>();
		// Loop through all of them
		foreach( Component thisComponent in allComponents )
		{
			if( thisComponent == null )
			{
				continue;
			}

			// Get all their fields so we can parse through to see if they have references to anything outside of the new rider
			FieldInfo[] allFields = thisComponent.GetType().GetFields();
			// Loop through all of those fields
			foreach( FieldInfo field in allFields )
			{
				System.Type fieldType = field.FieldType;
				// If the field is a component (or script), we need to look through the new rider to see if it has a corresponding component, and change the reference accordingly.
				if( fieldType.IsSubclassOf( typeof( Component ) ) || fieldType.IsSubclassOf( typeof( Behaviour ) ) ) // Get components OR scripts, basically.
				{
					// Get the reference in the template
					Component fieldValue = field.GetValue( thisComponent ) as Component;

					if( fieldValue != null )
					{
						// Find the name of the reference in the template
						string fieldName = fieldValue.name;
						// Search for a corresponding object (with the same name) in the new copy of the rider
						int transformIndex = transformNames.IndexOf( fieldName );
						// If we find it,
						if( transformIndex != -1 )
						{
							// Replace the component with the its counterpart in the new rider
							field.SetValue( thisComponent, transforms[transformIndex].GetComponent( fieldType ) );
						}
						// Otherwise, it's the object with the root animator & no transform (we're only using components). In this case, just set it to the corresponding rider component of the fbx, which should also have root animator & no transform.
						else if( fieldName == name )
						{
							field.SetValue( thisComponent, fbxToTurnIntoRider.GetComponent( fieldType ) );
						}
					}
				}
				else if( fieldType.BaseType == typeof( System.Array ) ) // It's an array of something! Wheeee! We've got to handle these special!
				{
					System.Array fieldValue = (System.Array)field.GetValue( thisComponent );

					if( fieldValue.Length > 0 )
					{
						System.Type arrayElementType = fieldValue.GetType().GetElementType();

						// If it's an array of components or scripts
						if( arrayElementType.IsSubclassOf( typeof( Component ) ) || arrayElementType.IsSubclassOf( typeof( Behaviour ) ) )
						{
							for( int index = 0; index < fieldValue.Length; index++ )
							{
								if( fieldValue.GetValue( index ) != null )
								{
									string fieldName = ( fieldValue.GetValue( index ) as Component ).name;
									int transformIndex = transformNames.IndexOf( fieldName );

									if( transformIndex != -1 )
									{
										fieldValue.SetValue( transforms[transformIndex].GetComponent( arrayElementType ), index );
									}
								}
							}

							field.SetValue( thisComponent, fieldValue );
						}
					}
				}
				else if( fieldType == typeof( RagdollBones ) )
				{
					// Get the FIELDS of the RagdollBones (aka, we're going inside the RagdollBones class)
					FieldInfo[] bonesFields = fieldType.GetFields();
					System.Object thisBones = field.GetValue( thisComponent ); // Get the ragdoll bones field on the new copy of the rider, so we can modify it

					// Go through all of those fields,
					foreach( FieldInfo boneField in bonesFields )
					{
						// and test to see if they're references to something outside of the new copy.
						Transform boneValue = boneField.GetValue( thisBones ) as Transform;

						if( boneValue != null )
						{
							string boneFieldName = boneValue.name;
							// Search for a corresponding object (with the same name) in the new copy of the rider
							int transformIndex = transformNames.IndexOf( boneFieldName );
							// If we find it,
							if( transformIndex != -1 )
							{
								// Replace the transform with the its counterpart in the new copy, and do that for each transform in the RagdollBones class.
								boneField.SetValue( thisBones, transforms[transformIndex] );
							}
							// Otherwise, it's an object with the root animator (we're only using transforms). In this case, just set it to transform, which is the new copy's root animator !!!
							else if( boneFieldName == name )
							{
								// Replace the component with the its counterpart in the new copy !!!
								boneField.SetValue( thisBones, fbxToTurnIntoRider.transform );
							}
						}
					}

					// Finally, since RagdollBones is a struct and thus passed by copy, we re-assign its fields to the input of our function
					field.SetValue( thisComponent, thisBones );
				}
			}

			// Do all the same things for the properties of the components as well (mostly to copy over any special ways that Unity might be handling the object, though we're copying them back directly now
			PropertyInfo[] allProperties = thisComponent.GetType().GetProperties();
			foreach( PropertyInfo property in allProperties )
			{
				System.Type propertyType = property.PropertyType;
				if( propertyType.IsSubclassOf( typeof( Component ) ) )
				{
					Component propertyValue = property.GetValue( thisComponent, null ) as Component;

					if( propertyValue != null )
					{
						string propertyName = propertyValue.name;
						int transformIndex = transformNames.IndexOf( propertyName );
						if( transformIndex != -1 )
						{
							if( property.GetSetMethod() != null )
							{
								property.SetValue( thisComponent, transforms[transformIndex].GetComponent( propertyType ), null );
							}
						}
						else if( propertyName == name && property.GetSetMethod() != null )
						{
							property.SetValue( thisComponent, fbxToTurnIntoRider.GetComponent( propertyType ), null );
						}
					}
				}
			}
		}
	}

	// Exactly the same as the function that copies components, but this one copies game objects, as it's own function for simplicity
	private void MakeAllGameObjectReferencesLocalToNewCharacter()
	{
		Transform[] transforms = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		string[] transformNames = new string[transforms.Length]; // converts transform array to names array so we can find the corresponding component in the new character
		for( int i = 0; i < transforms.Length; i++ )
		{
			transformNames[i] = transforms[i].name;
		}

		Component[] allComponents = fbxToTurnIntoRider.GetComponentsInChildren<Component>();
		foreach( Component thisComponent in allComponents )
		{
			if( thisComponent != null )
			{
				FieldInfo[] allFields = thisComponent.GetType().GetFields();
				PropertyInfo[] allProperties = thisComponent.GetType().GetProperties();
				foreach( FieldInfo field in allFields )
				{
					System.Type fieldType = field.FieldType;
					if( fieldType == typeof( GameObject ) )
					{
						if( ( field.GetValue( thisComponent ) as GameObject ) != null )
						{
							string fieldName = ( field.GetValue( thisComponent ) as GameObject ).name;
							int transformIndex = transformNames.IndexOf( fieldName );
							if( transformIndex != -1 )
							{
								field.SetValue( thisComponent, transforms[transformIndex].gameObject );
							}
							else if( fieldName == name )
							{
								field.SetValue( thisComponent, fbxToTurnIntoRider.gameObject );
							}
						}
					}
					else if( fieldType.BaseType == typeof( System.Array ) ) // Same special treatment for arrays as in the other method
					{
						System.Array fieldValue = (System.Array)field.GetValue( thisComponent );

						if( fieldValue.Length > 0 )
						{
							System.Type arrayElementType = fieldValue.GetType().GetElementType();

							if( arrayElementType == typeof( GameObject ) )
							{
								for( int index = 0; index < fieldValue.Length; index++ )
								{
									if( fieldValue.GetValue( index ) != null )
									{
										string fieldName = ( fieldValue.GetValue( index ) as GameObject ).name;
										int transformIndex = transformNames.IndexOf( fieldName );
										if( transformIndex != -1 )
										{
											fieldValue.SetValue( transforms[transformIndex].gameObject, index );
										}
									}
								}

								field.SetValue( thisComponent, fieldValue );
							}
						}
					}
				}

				foreach( PropertyInfo property in allProperties )
				{
					System.Type propertyType = property.PropertyType;
					if( propertyType == typeof( GameObject ) )
					{
						if( ( property.GetValue( thisComponent, null ) as GameObject ) != null )
						{
							string propertyName = ( property.GetValue( thisComponent, null ) as GameObject ).name;
							int transformIndex = transformNames.IndexOf( propertyName );
							if( transformIndex != -1 )
							{
								if( property.GetSetMethod() != null )
								{
									property.SetValue( thisComponent, transforms[transformIndex].gameObject, null );
								}
							}
							else if( propertyName == name && property.GetSetMethod() != null )
							{
								property.SetValue( thisComponent, fbxToTurnIntoRider, null );
							}
						}
					}
				}
			}
			else
			{
				PDLogger.Log( "Component in one of our rider generator's children is null!" );
			}
		}
	}

	// Physical materials aren't "linked" between copies or anything. I think (using methods that directly copy non-mesh-related components) that this needs to be done separately
	private void CopyOverPhysicalMaterialsOnAllCollidersOfOriginalGenerator( GameObject srcParentGameObject )
	{
		Transform[] newCharacterTransforms = fbxToTurnIntoRider.GetComponentsInChildren<Transform>();
		Transform[] sourceCharacterTransforms = srcParentGameObject.GetComponentsInChildren<Transform>();

		for( int newIndex = 0; newIndex < newCharacterTransforms.Length; newIndex++ )
		{
			for( int oldIndex = 0; oldIndex < sourceCharacterTransforms.Length; oldIndex++ )
			{
				if( newCharacterTransforms[newIndex].gameObject.name == sourceCharacterTransforms[oldIndex].gameObject.name )
				{
					Collider newCharacterColliderComponent = newCharacterTransforms[newIndex].GetComponent<Collider>();
					Collider newragdollColliderComponent = sourceCharacterTransforms[oldIndex].GetComponent<Collider>();

					if( newCharacterColliderComponent != null && newragdollColliderComponent != null )
					{
						newCharacterColliderComponent.sharedMaterial = newragdollColliderComponent.sharedMaterial;
					}
				}
			}
		}
	}

	// Copies the component & its values from an original component to a new gameObject.
	private void CopyComponents( Component[] srcComponents, GameObject dstGameObject, bool topLevel )
	{
		for( int i = 0; i < srcComponents.Length; i++ )
		{
			// Create a copy of the original object type
			System.Type objType = srcComponents[i].GetType();
			if( objType == typeof( Transform ) ) // (But don't double-copy Transforms, which are already there.)
			{
				continue;
			}

			Component newComp;
			if( topLevel && objType == typeof( Animator ) )
			{
				// Special case: We want to use the new rider's animator rather than copying over the original
				newComp = dstGameObject.GetOrAddComponent<Animator>();
			}
			else
			{
				newComp = dstGameObject.AddComponent( objType );
			}

			// Copy the original values
			// Sorry on this, but this is the only way that I've found to copy the animator component and have it work from editor.
			FieldInfo[] allFields = objType.GetFields();
			foreach( FieldInfo field in allFields )
			{
				field.SetValue( newComp, field.GetValue( srcComponents[i] ) );
			}

			// Repeat first for properties
			PropertyInfo[] allProperties = objType.GetProperties();
			foreach( PropertyInfo property in allProperties )
			{
				if( property.GetSetMethod() != null )
				{
					// As well on this mess, but these animator lines are required for it to work properly for some reason.
					Animator srcAnimator = srcComponents[i] as Animator;
					if( srcAnimator != null )
					{
						srcAnimator.StartPlayback();
					}

					object propVal = property.GetValue( srcComponents[i], null );
					property.SetValue( newComp, propVal, null );
				}
			}
		}
	}
}
