using UnityEngine;

// The part of CreditsMenu that its other piece uses: where the credits text starts, so each showing rolls from the top.
public partial class CreditsMenu
{
	Vector3 startingCreditsPosition;
}
