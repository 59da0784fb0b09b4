/*
 * A ScriptableObject asset holding the ordered skill tree entries and a set of weapon prefab
 * references. Both are filled in the inspector and exposed only through getters, so code can read
 * them but not reassign them. The entry list is handed out as a read-only wrapper built on first
 * use. ChooseWeaponToDrop reads StartingWeaponPrefabs.GrenadeLauncher from this asset through
 * RROverseer to compare rolled weapons against it.
 */
using System;
using System.Collections.ObjectModel;
using UnityEngine;

public class SkillTreeDataContainer : ScriptableObject
{

    /// <summary>
    /// Serializable so Unity stores it as a nested block inside the asset. Each slot is one prefab
    /// reference, and a slot left empty in the inspector reads back as null.
    /// </summary>
    [Serializable]
    public class WeaponPrefabs
    {
        /// <summary>
        /// Every weapon follows the same pattern: a private serialized field plus a get-only
        /// property, so the reference is set in the editor and cannot be replaced from code.
        /// </summary>
        [SerializeField]
        private WeaponBase pipe;
        public WeaponBase Pipe
        {
            get { return this.pipe; }
        }


        [SerializeField]
        private WeaponBase nailBat;
        public WeaponBase NailBat
        {
            get { return this.nailBat; }
        }


        [SerializeField]
        private WeaponBase broomHandle;
        public WeaponBase BroomHandle
        {
            get { return this.broomHandle; }
        }


        [SerializeField]
        private WeaponBase wrench;
        public WeaponBase Wrench
        {
            get { return this.wrench; }
        }


        [SerializeField]
        private WeaponBase shovel;
        public WeaponBase Shovel
        {
            get { return this.shovel; }
        }


        [SerializeField]
        private WeaponBase machette;
        public WeaponBase Machette
        {
            get { return this.machette; }
        }


        [SerializeField]
        private WeaponBase katana;
        public WeaponBase Katana
        {
            get { return this.katana; }
        }


        [SerializeField]
        private WeaponBase warHammer;
        public WeaponBase WarHammer
        {
            get { return this.warHammer; }
        }


        [SerializeField]
        private WeaponBase battleAxe;
        public WeaponBase BattleAxe
        {
            get { return this.battleAxe; }
        }


        [SerializeField]
        private WeaponBase nineMM;
        public WeaponBase NineMM
        {
            get { return this.nineMM; }
        }


        [SerializeField]
        private WeaponBase magnum;
        public WeaponBase Magnum
        {
            get { return this.magnum; }
        }


        [SerializeField]
        private WeaponBase shotgun;
        public WeaponBase Shotgun
        {
            get { return this.shotgun; }
        }


        [SerializeField]
        private WeaponBase submachineGun;
        public WeaponBase SubmachineGun
        {
            get { return this.submachineGun; }
        }


        [SerializeField]
        private WeaponBase ak47;
        public WeaponBase AK47
        {
            get { return this.ak47; }
        }


        [SerializeField]
        private WeaponBase c4;
        public WeaponBase C4
        {
            get { return this.c4; }
        }


        [SerializeField]
        private WeaponBase shortSword;
        public WeaponBase ShortSword
        {
            get { return this.shortSword; }
        }


        [SerializeField]
        private WeaponBase sabre;
        public WeaponBase Sabre
        {
            get { return this.sabre; }
        }


        [SerializeField]
        private WeaponBase sickle;
        public WeaponBase Sickle
        {
            get { return this.sickle; }
        }


        /// <summary>
        /// ChooseWeaponToDrop compares a rolled weapon against this exact prefab reference and
        /// refuses the drop for the no-bullet profiles when they match.
        /// </summary>
        [SerializeField]
        private WeaponBase grenadeLauncher;
        public WeaponBase GrenadeLauncher
        {
            get { return this.grenadeLauncher; }
        }


        [SerializeField]
        private WeaponBase weakPistolInfiniteAmmo;
        public WeaponBase WeakPistolInfiniteAmmo
        {
            get { return this.weakPistolInfiniteAmmo; }
        }

        [SerializeField]
        private WeaponBase grapplingHook;
        public WeaponBase GrapplingHook
        {
            get { return this.grapplingHook; }
        }

        [SerializeField]
        private WeaponBase shovelKnightShovel;
        public WeaponBase ShovelKnightShovel
        {
            get { return this.shovelKnightShovel; }
        }

        [SerializeField]
        private WeaponBase candyCane;
        public WeaponBase CandyCane
        {
            get { return this.candyCane; }
        }

        [SerializeField]
        private WeaponBase halloweenSword;
        public WeaponBase HalloweenSword
        {
            get { return this.halloweenSword; }
        }

        [SerializeField]
        private WeaponBase marioRedShell;
        public WeaponBase MarioRedShell
        {
            get { return this.marioRedShell; }
        }

        [SerializeField]
        private WeaponBase marioBlueShell;
        public WeaponBase MarioBlueShell
        {
            get { return this.marioBlueShell; }
        }

        [SerializeField]
        private WeaponBase thanosGauntlet;
        public WeaponBase ThanosGauntlet
        {
            get { return this.thanosGauntlet; }
        }

        [SerializeField]
        private WeaponBase lightSaber;
        public WeaponBase LightSaber
        {
            get { return this.lightSaber; }
        }

        [SerializeField]
        private WeaponBase thorHammer;
        public WeaponBase ThorHammer
        {
            get { return this.thorHammer; }
        }

        [SerializeField]
        private WeaponBase captainAmericaShield;
        public WeaponBase CaptainAmericaShield
        {
            get { return this.captainAmericaShield; }
        }

        [SerializeField]
        private WeaponBase pipebomb;
        public WeaponBase Pipebomb
        {
            get { return this.pipebomb; }
        }

    }

    /// <summary>
    /// Order is kept as set in the inspector, and the wrapper below exposes the same elements in
    /// the same order.
    /// </summary>
    [SerializeField]
    private SkillTreeBase[] skillTreeItems;
    /// <summary>
    /// Cached so repeated reads of SkillTreeItems return one wrapper instead of allocating a new
    /// one each time.
    /// </summary>
    private ReadOnlyCollection<SkillTreeBase> skillTreeItemsRO;
    public ReadOnlyCollection<SkillTreeBase> SkillTreeItems
    {
        get
        {
            if (this.skillTreeItemsRO == null)
            {
                // Array.AsReadOnly wraps the array without copying. Callers cannot add, remove or
                // replace entries through it, though it does not guard the SkillTreeBase objects
                // themselves. A null array here makes AsReadOnly throw ArgumentNullException.
                this.skillTreeItemsRO = Array.AsReadOnly(this.skillTreeItems);
            }

            return this.skillTreeItemsRO;
        }
    }


    /// <summary>
    /// The nested instance is serialized inline with the asset, and the getter returns that same
    /// object on every read.
    /// </summary>
    [SerializeField]
    private WeaponPrefabs startingWeaponPrefabs;
    public WeaponPrefabs StartingWeaponPrefabs
    {
        get { return this.startingWeaponPrefabs; }
    }

}
