/// <summary>
/// The quick race's level picker: the quick-race list that EndlessModeMenu holds (list of races, selection preview,
/// a click sets the race and hides, Back leaves the mode).
/// </summary>
public class QuickRaceLevelSelectMenu : EndlessModeMenu
{
}
