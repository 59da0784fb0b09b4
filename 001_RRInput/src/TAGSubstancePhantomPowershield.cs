/// <summary>
/// Direct substance marker, not derived from the powershield marker.
/// </summary>
public class TAGSubstancePhantomPowershield : TAGSubstance { }
