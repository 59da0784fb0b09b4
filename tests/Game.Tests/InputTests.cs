using BradaNo.Tools.Input;
using RRInput;
using UnityEngine;
using Xunit;

public class InputTests
{
	static InputProvider KeyboardMenuInput(GUIInputActions actions)
	{
		return InputUtility.GetProvider(InputSource.MouseAndKeyboard, GUIInputActions.DefaultKeyboardBindings(), actions);
	}

	static void PressForOneFrame(KeyCode key, InputProvider provider)
	{
		Input.SetKey(key, true);
		Player.Frame();
		provider.UpdateInputProvider();
		Input.SetKey(key, false);
	}

	[Fact]
	public void AKeyBoundToAnActionGivesThatActionItsValue()
	{
		var actions = new GUIInputActions();
		InputProvider provider = KeyboardMenuInput(actions);

		PressForOneFrame(KeyCode.Escape, provider);

		Assert.True(actions.Negative.Pressed);
		Assert.True(actions.Negative.IsDown);
		Assert.False(actions.Affirmative.IsDown);

		Player.Frame();
		provider.UpdateInputProvider();
		Assert.True(actions.Negative.Released);
		Assert.False(actions.Negative.IsDown);
	}
}
