/*
 * The game's generated localization class: one nested class per term category, each term a property
 * returning the term's text in the current language from LocalizationManager. Only the terms the code reads.
 */
namespace I2.Loc
{
    public static class ScriptLocalization
    {
        /// <summary>The text of any term, "Category/Term", in the current language.</summary>
        public static string Get(string term) { return LocalizationManager.GetTranslation(term); }

        public static class GUI
        {
            public static string InputToggleController { get { return LocalizationManager.GetTranslation("GUI/InputToggleController"); } }
            public static string InputToggleM_K { get { return LocalizationManager.GetTranslation("GUI/InputToggleM_K"); } }
            public static string MissionLossHealthFormat { get { return LocalizationManager.GetTranslation("GUI/MissionLossHealthFormat"); } }
            public static string MissionWinMoneyFormat { get { return LocalizationManager.GetTranslation("GUI/MissionWinMoneyFormat"); } }
            public static string Off { get { return LocalizationManager.GetTranslation("GUI/Off"); } }
            public static string On { get { return LocalizationManager.GetTranslation("GUI/On"); } }
            public static string QuitPlaythroughConfirmation { get { return LocalizationManager.GetTranslation("GUI/QuitPlaythroughConfirmation"); } }
            public static string RebindingResetDefaultsPrompt { get { return LocalizationManager.GetTranslation("GUI/RebindingResetDefaultsPrompt"); } }
        }

        public static class GUI_Button
        {
            public static string No { get { return LocalizationManager.GetTranslation("GUI_Button/No"); } }
            public static string Yes { get { return LocalizationManager.GetTranslation("GUI_Button/Yes"); } }
        }

        public static class GUI_Online
        {
            public static string NoEmptySeatsError { get { return LocalizationManager.GetTranslation("GUI_Online/NoEmptySeatsError"); } }
            public static string NoServersError { get { return LocalizationManager.GetTranslation("GUI_Online/NoServersError"); } }
            public static string ServersFullError { get { return LocalizationManager.GetTranslation("GUI_Online/ServersFullError"); } }
            public static string SteamConnectionError { get { return LocalizationManager.GetTranslation("GUI_Online/SteamConnectionError"); } }
            public static string SteamServersError { get { return LocalizationManager.GetTranslation("GUI_Online/SteamServersError"); } }
            public static string UpdateClientError { get { return LocalizationManager.GetTranslation("GUI_Online/UpdateClientError"); } }
        }

        public static class GUI_Option
        {
            public static string SettingFar { get { return LocalizationManager.GetTranslation("GUI_Option/SettingFar"); } }
            public static string SettingFarther { get { return LocalizationManager.GetTranslation("GUI_Option/SettingFarther"); } }
            public static string SettingFarthest { get { return LocalizationManager.GetTranslation("GUI_Option/SettingFarthest"); } }
            public static string SettingHigh { get { return LocalizationManager.GetTranslation("GUI_Option/SettingHigh"); } }
            public static string SettingHighest { get { return LocalizationManager.GetTranslation("GUI_Option/SettingHighest"); } }
            public static string SettingLow { get { return LocalizationManager.GetTranslation("GUI_Option/SettingLow"); } }
            public static string SettingLowest { get { return LocalizationManager.GetTranslation("GUI_Option/SettingLowest"); } }
            public static string SettingMedium { get { return LocalizationManager.GetTranslation("GUI_Option/SettingMedium"); } }
            public static string SettingMiddle { get { return LocalizationManager.GetTranslation("GUI_Option/SettingMiddle"); } }
            public static string SettingNear { get { return LocalizationManager.GetTranslation("GUI_Option/SettingNear"); } }
        }

        public static class GUI_Stats
        {
            public static string VehicleAcceleration { get { return LocalizationManager.GetTranslation("GUI_Stats/VehicleAcceleration"); } }
            public static string VehicleBoost { get { return LocalizationManager.GetTranslation("GUI_Stats/VehicleBoost"); } }
            public static string VehicleMaxSpeed { get { return LocalizationManager.GetTranslation("GUI_Stats/VehicleMaxSpeed"); } }
            public static string VehicleSteering { get { return LocalizationManager.GetTranslation("GUI_Stats/VehicleSteering"); } }
        }

        public static class HUD
        {
            public static string BonusKillMessageCrash { get { return LocalizationManager.GetTranslation("HUD/BonusKillMessageCrash"); } }
            public static string BonusKillMessageDecapFormat { get { return LocalizationManager.GetTranslation("HUD/BonusKillMessageDecapFormat"); } }
            public static string CarRainWarning { get { return LocalizationManager.GetTranslation("HUD/CarRainWarning"); } }
            public static string CrazyModeWarning { get { return LocalizationManager.GetTranslation("HUD/CrazyModeWarning"); } }
            public static string DPadLocalization { get { return LocalizationManager.GetTranslation("HUD/DPadLocalization"); } }
            public static string DangerEnemiesIncoming { get { return LocalizationManager.GetTranslation("HUD/DangerEnemiesIncoming"); } }
            public static string DefyDeathActiveMessage { get { return LocalizationManager.GetTranslation("HUD/DefyDeathActiveMessage"); } }
            public static string Escaped { get { return LocalizationManager.GetTranslation("HUD/Escaped"); } }
            public static string LifeRemaining { get { return LocalizationManager.GetTranslation("HUD/LifeRemaining"); } }
            public static string LivesRemaining { get { return LocalizationManager.GetTranslation("HUD/LivesRemaining"); } }
            public static string PoliceLevelRaised { get { return LocalizationManager.GetTranslation("HUD/PoliceLevelRaised"); } }
            public static string ReplaceWeaponPromptCtlr { get { return LocalizationManager.GetTranslation("HUD/ReplaceWeaponPromptCtlr"); } }
            public static string ReplaceWeaponPromptM_K { get { return LocalizationManager.GetTranslation("HUD/ReplaceWeaponPromptM_K"); } }
            public static string _1UpUsed { get { return LocalizationManager.GetTranslation("HUD/_1UpUsed"); } }
        }

        public static class HUD_Multiplayer
        {
            public static string PlayerArrived { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/PlayerArrived"); } }
            public static string PlayerKicked { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/PlayerKicked"); } }
            public static string PlayerLeft { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/PlayerLeft"); } }
            public static string RiderBustedMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/RiderBustedMsg"); } }
            public static string RiderCrashedMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/RiderCrashedMsg"); } }
            public static string RiderExplodedMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/RiderExplodedMsg"); } }
            public static string RiderKilledMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/RiderKilledMsg"); } }
            public static string TooLateUneven { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/TooLateUneven"); } }
            public static string YouBlownUp { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouBlownUp"); } }
            public static string YouBustedMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouBustedMsg"); } }
            public static string YouCrashed { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouCrashed"); } }
            public static string YouDiedMsg { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouDiedMsg"); } }
            public static string YouExploded { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouExploded"); } }
            public static string YouKilled { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouKilled"); } }
            public static string YouKnocked { get { return LocalizationManager.GetTranslation("HUD_Multiplayer/YouKnocked"); } }
        }

        public static class Input
        {
            public static string AltGr { get { return LocalizationManager.GetTranslation("Input/AltGr"); } }
            public static string Axis { get { return LocalizationManager.GetTranslation("Input/Axis"); } }
            public static string CapsLock { get { return LocalizationManager.GetTranslation("Input/CapsLock"); } }
            public static string Delete { get { return LocalizationManager.GetTranslation("Input/Delete"); } }
            public static string End { get { return LocalizationManager.GetTranslation("Input/End"); } }
            public static string Escape { get { return LocalizationManager.GetTranslation("Input/Escape"); } }
            public static string Home { get { return LocalizationManager.GetTranslation("Input/Home"); } }
            public static string Insert { get { return LocalizationManager.GetTranslation("Input/Insert"); } }
            public static string Joystick { get { return LocalizationManager.GetTranslation("Input/Joystick"); } }
            public static string Keypad { get { return LocalizationManager.GetTranslation("Input/Keypad"); } }
            public static string LeftAlt { get { return LocalizationManager.GetTranslation("Input/LeftAlt"); } }
            public static string LeftCommand { get { return LocalizationManager.GetTranslation("Input/LeftCommand"); } }
            public static string LeftControl { get { return LocalizationManager.GetTranslation("Input/LeftControl"); } }
            public static string LeftShift { get { return LocalizationManager.GetTranslation("Input/LeftShift"); } }
            public static string LeftWindows { get { return LocalizationManager.GetTranslation("Input/LeftWindows"); } }
            public static string MouseHorizontal { get { return LocalizationManager.GetTranslation("Input/MouseHorizontal"); } }
            public static string MouseVertical { get { return LocalizationManager.GetTranslation("Input/MouseVertical"); } }
            public static string NumLock { get { return LocalizationManager.GetTranslation("Input/NumLock"); } }
            public static string PageDown { get { return LocalizationManager.GetTranslation("Input/PageDown"); } }
            public static string PageUp { get { return LocalizationManager.GetTranslation("Input/PageUp"); } }
            public static string Pause { get { return LocalizationManager.GetTranslation("Input/Pause"); } }
            public static string PrintScreen { get { return LocalizationManager.GetTranslation("Input/PrintScreen"); } }
            public static string RightAlt { get { return LocalizationManager.GetTranslation("Input/RightAlt"); } }
            public static string RightCommand { get { return LocalizationManager.GetTranslation("Input/RightCommand"); } }
            public static string RightControl { get { return LocalizationManager.GetTranslation("Input/RightControl"); } }
            public static string RightShift { get { return LocalizationManager.GetTranslation("Input/RightShift"); } }
            public static string RightWindows { get { return LocalizationManager.GetTranslation("Input/RightWindows"); } }
            public static string ScrollLock { get { return LocalizationManager.GetTranslation("Input/ScrollLock"); } }
            public static string Space { get { return LocalizationManager.GetTranslation("Input/Space"); } }
            public static string Tab { get { return LocalizationManager.GetTranslation("Input/Tab"); } }
            public static string Unassigned { get { return LocalizationManager.GetTranslation("Input/Unassigned"); } }
        }

        public static class Input_Button_Displays
        {
            public static string A { get { return LocalizationManager.GetTranslation("Input_Button_Displays/A"); } }
            public static string B { get { return LocalizationManager.GetTranslation("Input_Button_Displays/B"); } }
            public static string Back { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Back"); } }
            public static string Circle { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Circle"); } }
            public static string Cross { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Cross"); } }
            public static string DPadDown { get { return LocalizationManager.GetTranslation("Input_Button_Displays/DPadDown"); } }
            public static string DPadLeft { get { return LocalizationManager.GetTranslation("Input_Button_Displays/DPadLeft"); } }
            public static string DPadRight { get { return LocalizationManager.GetTranslation("Input_Button_Displays/DPadRight"); } }
            public static string DPadUp { get { return LocalizationManager.GetTranslation("Input_Button_Displays/DPadUp"); } }
            public static string LeftBumper { get { return LocalizationManager.GetTranslation("Input_Button_Displays/LeftBumper"); } }
            public static string LeftStickClick { get { return LocalizationManager.GetTranslation("Input_Button_Displays/LeftStickClick"); } }
            public static string LeftTrigger { get { return LocalizationManager.GetTranslation("Input_Button_Displays/LeftTrigger"); } }
            public static string RightBumper { get { return LocalizationManager.GetTranslation("Input_Button_Displays/RightBumper"); } }
            public static string RightStickClick { get { return LocalizationManager.GetTranslation("Input_Button_Displays/RightStickClick"); } }
            public static string RightTrigger { get { return LocalizationManager.GetTranslation("Input_Button_Displays/RightTrigger"); } }
            public static string Square { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Square"); } }
            public static string Start { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Start"); } }
            public static string Triangle { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Triangle"); } }
            public static string X { get { return LocalizationManager.GetTranslation("Input_Button_Displays/X"); } }
            public static string Y { get { return LocalizationManager.GetTranslation("Input_Button_Displays/Y"); } }
        }

        public static class Input_GUI
        {
            public static string Affirmative { get { return LocalizationManager.GetTranslation("Input_GUI/Affirmative"); } }
            public static string Down { get { return LocalizationManager.GetTranslation("Input_GUI/Down"); } }
            public static string Left { get { return LocalizationManager.GetTranslation("Input_GUI/Left"); } }
            public static string LeftTab { get { return LocalizationManager.GetTranslation("Input_GUI/LeftTab"); } }
            public static string Negative { get { return LocalizationManager.GetTranslation("Input_GUI/Negative"); } }
            public static string RestoreDefaults { get { return LocalizationManager.GetTranslation("Input_GUI/RestoreDefaults"); } }
            public static string Right { get { return LocalizationManager.GetTranslation("Input_GUI/Right"); } }
            public static string RightTab { get { return LocalizationManager.GetTranslation("Input_GUI/RightTab"); } }
            public static string SecondaryAffirmative { get { return LocalizationManager.GetTranslation("Input_GUI/SecondaryAffirmative"); } }
            public static string SecondaryNegative { get { return LocalizationManager.GetTranslation("Input_GUI/SecondaryNegative"); } }
            public static string Up { get { return LocalizationManager.GetTranslation("Input_GUI/Up"); } }
        }

        public static class Input_Gameplay
        {
            public static string AttackLeft { get { return LocalizationManager.GetTranslation("Input_Gameplay/AttackLeft"); } }
            public static string AttackRight { get { return LocalizationManager.GetTranslation("Input_Gameplay/AttackRight"); } }
            public static string Brake { get { return LocalizationManager.GetTranslation("Input_Gameplay/Brake"); } }
            public static string Deflect { get { return LocalizationManager.GetTranslation("Input_Gameplay/Deflect"); } }
            public static string Fire { get { return LocalizationManager.GetTranslation("Input_Gameplay/Fire"); } }
            public static string Gas { get { return LocalizationManager.GetTranslation("Input_Gameplay/Gas"); } }
            public static string Grab { get { return LocalizationManager.GetTranslation("Input_Gameplay/Grab"); } }
            public static string JumpJets { get { return LocalizationManager.GetTranslation("Input_Gameplay/JumpJets"); } }
            public static string Kick { get { return LocalizationManager.GetTranslation("Input_Gameplay/Kick"); } }
            public static string KickPlayerVoteNo { get { return LocalizationManager.GetTranslation("Input_Gameplay/KickPlayerVoteNo"); } }
            public static string KickPlayerVoteYes { get { return LocalizationManager.GetTranslation("Input_Gameplay/KickPlayerVoteYes"); } }
            public static string Lookback { get { return LocalizationManager.GetTranslation("Input_Gameplay/Lookback"); } }
            public static string Nitro { get { return LocalizationManager.GetTranslation("Input_Gameplay/Nitro"); } }
            public static string Pause { get { return LocalizationManager.GetTranslation("Input_Gameplay/Pause"); } }
            public static string RecenterCamera { get { return LocalizationManager.GetTranslation("Input_Gameplay/RecenterCamera"); } }
            public static string Reverse { get { return LocalizationManager.GetTranslation("Input_Gameplay/Reverse"); } }
            public static string SelectWeaponDown { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponDown"); } }
            public static string SelectWeaponInGroup { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponInGroup"); } }
            public static string SelectWeaponLeft { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponLeft"); } }
            public static string SelectWeaponNext { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponNext"); } }
            public static string SelectWeaponPrevious { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponPrevious"); } }
            public static string SelectWeaponRight { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponRight"); } }
            public static string SelectWeaponUp { get { return LocalizationManager.GetTranslation("Input_Gameplay/SelectWeaponUp"); } }
            public static string Steering { get { return LocalizationManager.GetTranslation("Input_Gameplay/Steering"); } }
        }

        public static class Misc
        {
            public static string BronzeTrophyName { get { return LocalizationManager.GetTranslation("Misc/BronzeTrophyName"); } }
            public static string CashAmountFormat { get { return LocalizationManager.GetTranslation("Misc/CashAmountFormat"); } }
            public static string GoldTrophyName { get { return LocalizationManager.GetTranslation("Misc/GoldTrophyName"); } }
            public static string SilverTrophyName { get { return LocalizationManager.GetTranslation("Misc/SilverTrophyName"); } }
            public static string UnableToReadWriteFormat { get { return LocalizationManager.GetTranslation("Misc/UnableToReadWriteFormat"); } }
        }

        public static class Missions
        {
            public static string EnemyTakedownObjective { get { return LocalizationManager.GetTranslation("Missions/EnemyTakedownObjective"); } }
            public static string ObjectiveFormat { get { return LocalizationManager.GetTranslation("Missions/ObjectiveFormat"); } }
            public static string RaceObjective { get { return LocalizationManager.GetTranslation("Missions/RaceObjective"); } }
            public static string SurviveObjective { get { return LocalizationManager.GetTranslation("Missions/SurviveObjective"); } }
            public static string TimeTrialObjective { get { return LocalizationManager.GetTranslation("Missions/TimeTrialObjective"); } }
        }

        public static class Missions_Type
        {
            public static string AttractPolice { get { return LocalizationManager.GetTranslation("Missions_Type/AttractPolice"); } }
            public static string EnvironmentTakedown { get { return LocalizationManager.GetTranslation("Missions_Type/EnvironmentTakedown"); } }
            public static string Escort { get { return LocalizationManager.GetTranslation("Missions_Type/Escort"); } }
            public static string Race { get { return LocalizationManager.GetTranslation("Missions_Type/Race"); } }
            public static string Survival { get { return LocalizationManager.GetTranslation("Missions_Type/Survival"); } }
            public static string Takedown { get { return LocalizationManager.GetTranslation("Missions_Type/Takedown"); } }
            public static string TimeTrial { get { return LocalizationManager.GetTranslation("Missions_Type/TimeTrial"); } }
            public static string TimedEscort { get { return LocalizationManager.GetTranslation("Missions_Type/TimedEscort"); } }
            public static string TimedTakedown { get { return LocalizationManager.GetTranslation("Missions_Type/TimedTakedown"); } }
        }

        public static class Online
        {
            public static string RaceEndsIn { get { return LocalizationManager.GetTranslation("Online/RaceEndsIn"); } }
            public static string RaceStartingMessage { get { return LocalizationManager.GetTranslation("Online/RaceStartingMessage"); } }
        }

        public static class Weapons_StatNames
        {
            public static string Ammo { get { return LocalizationManager.GetTranslation("Weapons_StatNames/Ammo"); } }
            public static string AttackSpeed { get { return LocalizationManager.GetTranslation("Weapons_StatNames/AttackSpeed"); } }
            public static string Damage { get { return LocalizationManager.GetTranslation("Weapons_StatNames/Damage"); } }
            public static string FireRate { get { return LocalizationManager.GetTranslation("Weapons_StatNames/FireRate"); } }
            public static string Range { get { return LocalizationManager.GetTranslation("Weapons_StatNames/Range"); } }
        }
    }
}
