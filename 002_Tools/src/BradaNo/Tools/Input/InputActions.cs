/*
 * Describes each bindable action of an InputActions subclass and lets generic code read and
 * replace that action's control. An InputActionDescription is created from code of the class that
 * declares the action property, such as its static field initializers. Its constructor finds that
 * property by saveKey on the calling type and stores getter and setter delegates, so the provider
 * can assign an IButton, IAxis or Axis2D without knowing the concrete class. GetDescriptions<T>
 * collects every public static InputActionDescription field of T into a read-only list, which
 * subclasses return from Descriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace BradaNo.Tools.Input
{
	public struct InputActionDescription
	{
		public InputActionDescription(string saveKey, string displayName, bool noSmoothing = false, bool positiveOnly = true,
									  bool repeat = false, bool ifSmoothingNoSmoothingOnRelease = false)
		{
			this.saveKey = saveKey;
			this.displayName = displayName;
			this.noSmoothing = noSmoothing;
			this.positiveOnly = positiveOnly;
			this.repeat = repeat;
			this.ifSmoothingNoSmoothingOnRelease = ifSmoothingNoSmoothingOnRelease;
			// StackFrame(1) is the method that called this constructor, so saveKey must name a
			// property of the type whose code creates the description; creating it from a helper
			// in another class would look the property up on that helper's type.
			Type declaringType = new System.Diagnostics.StackFrame(1).GetMethod().DeclaringType;
			// GetProperty(string) only finds public properties; an unmatched saveKey throws
			// MissingMemberException instead of producing a description with no accessors.
			PropertyInfo propertyInfo = declaringType.GetProperty(saveKey);
			if (propertyInfo == null)
			{
				throw new MissingMemberException(string.Format("{0} does not contain a property {1}", declaringType, saveKey));
			}
			inputType = propertyInfo.PropertyType;
			// The exact property type is compared, so only properties declared as IButton, IAxis
			// or Axis2D are accepted; a concrete class that implements IButton is rejected with
			// NotSupportedException.
			bool isButtonOrAxis = inputType == typeof(IButton);
			if (!isButtonOrAxis)
			{
				isButtonOrAxis = inputType == typeof(IAxis);
				if (!isButtonOrAxis)
				{
					if (!(inputType == typeof(Axis2D)))
					{
						throw new NotSupportedException();
					}
				}
			}
			MethodInfo getter = propertyInfo.GetGetMethod();
			// Passing true also returns a non-public setter, so the action property can keep a
			// private or protected setter while the provider still assigns it.
			MethodInfo setter = propertyInfo.GetSetMethod(true);
			Get = ((InputActions ga) => getter.Invoke(ga, null));
			Set = delegate(InputActions ga, object o)
			{
				setter.Invoke(ga, new object[]
				{
					o
				});
			};
		}

		public Type inputType;

		public string saveKey;

		public string displayName;

		public Action<InputActions, object> Set;

		public Func<InputActions, object> Get;

		public bool noSmoothing;

		public bool positiveOnly;

		public bool repeat;

		public bool ifSmoothingNoSmoothingOnRelease;
	}

	public abstract class InputActions
	{
		public abstract ReadOnlyCollection<InputActionDescription> Descriptions { get; }

		protected static ReadOnlyCollection<InputActionDescription> GetDescriptions<T>()
		{
			FieldInfo[] fields = typeof(T).GetFields(BindingFlags.Static | BindingFlags.Public);
			List<InputActionDescription> descriptions = new List<InputActionDescription>(fields.Length);
			for (int i = 0; i < fields.Length; i++)
			{
				// Other public static fields on T are skipped, so only description fields end up
				// in the list.
				bool isDescriptionField = fields[i].FieldType == typeof(InputActionDescription);
				if (isDescriptionField)
				{
					descriptions.Add((InputActionDescription)fields[i].GetValue(null));
				}
			}
			return descriptions.AsReadOnly();
		}
	}
}
