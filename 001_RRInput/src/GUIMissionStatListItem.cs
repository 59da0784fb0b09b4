/*
 * Displays one row of mission statistics as a key label and a value label. Initialize sets each
 * label's text and color, UpdateValue later replaces only the value text, Height reports the
 * content widget's height for layout, and PlaySubtitleSound plays the assigned clip through
 * GUIManager.
 */
using UnityEngine;
using BradaNo.Tools;
using I2.Loc;

public class GUIMissionStatListItem : MonoBehaviour
{
	#region members
		[SerializeField] private UIWidget contentWidget;
		[SerializeField] private UILabel keyLabel;
		[SerializeField] private UILabel valueLabel;
		[SerializeField] private AudioClip subtitleSound;
		public Animator animator;
	#endregion
	
	public void PlaySubtitleSound()
	{
		GUIManager.PlayGUISound(subtitleSound);
	}

	#region properties
		public int Height
		{
			get { return contentWidget.height; }
		}
	#endregion
	
	#region public functions
		public void Initialize(string key, Color keyColor, string value, Color valueColor)
		{
			keyLabel.text = key;
			keyLabel.color = keyColor;
			
			valueLabel.text = value;
			valueLabel.color = valueColor;
		}
		
		public void UpdateValue(string value)
		{
			valueLabel.text = value;
		}
    #endregion
}
