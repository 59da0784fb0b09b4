using UnityEngine;

/// <summary>
/// A results label whose text the results menu writes.
/// </summary>
public class LabelCounter : MonoBehaviour
{
    [SerializeField]
    private UILabel label = null;

    public UILabel Label
    {
        get
        {
            if (label == null)
            {
                label = GetComponent<UILabel>();
            }
            return label;
        }
    }
}
