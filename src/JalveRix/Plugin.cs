/*
 * Registers four creature variants with the game when the plug-in's Awake is called at load.
 */
using BepInEx;

namespace  Variants
{
    [BepInPlugin("jalverix.variants", "Variants", "1.0.0")]
    public class Plugin : BaseUnityPlugin
    {
        private void Awake()
        {
            GlowBug.Register();
            GuardianBoneshark.Register();
            LavaProwler.Register();
            MossyStalker.Register();
        }
    }
}
