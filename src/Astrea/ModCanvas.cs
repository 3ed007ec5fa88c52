using System.Collections.Generic;
using UnityEngine;

namespace Astrea
{
    /// <summary>
    /// The mod manager of the main menu. It owns the list of switched-off mods and the workshop
    /// that finds the installed mod folders, and it loads every mod part (dice, blessings, ...)
    /// when the menu starts.
    /// </summary>
    public class ModCanvas : MonoBehaviour
    {
        [Header("Mods")]
        [SerializeField] private List<ModBase> mods = new List<ModBase>();
        [SerializeField] private GameController gameController;

        /// <summary>
        /// Static, so it survives scene reloads: the files are read once per session, and a
        /// return to the main menu only raises the loaded mods again.
        /// </summary>
        private static bool modFilesLoaded = false;

        private ModLoader modLoader;
        private LocalWorkshop currentWorkshop;

        public ModLoader ModLoader => modLoader;
        public LocalWorkshop CurrentWorkshop => currentWorkshop;
        public GameController GameController => gameController;

        private void Awake()
        {
            modLoader = new ModLoader();
            currentWorkshop = new LocalWorkshop();

            for (int i = 0; i < mods.Count; i++)
            {
                mods[i].InitializeAwake();
            }
        }

        private void Start()
        {
            LoadMods(!modFilesLoaded);
            modFilesLoaded = true;
        }

        /// <summary>
        /// The first load reads the mod files; later loads only raise the loaded mods again.
        /// </summary>
        public void LoadMods(bool isFirstTime)
        {
            for (int i = 0; i < mods.Count; i++)
            {
                mods[i].Initialize(this, isFirstTime);
            }
        }
    }
}
