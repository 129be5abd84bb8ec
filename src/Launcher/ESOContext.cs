/*
 * Reads this game's launcher settings and turns them into launch arguments for language and login
 * type, then builds a settings page that writes those same settings. GameLanguage and LoginMethod
 * read the settings file each time they are used. The constructor reads them both while building
 * Arguments, but only when the game is installed. The combo boxes on the page store the exact
 * lowercase strings that these two properties compare against, so the page and the properties must
 * keep the same value lists.
 */
using System.IO;
using System.Windows.Forms;
using System.Management;
using CompactHelper;
using System.Drawing;

namespace Launcher
{
    public class ESOContext : HookContext
    {
        /// <summary>
        /// Reads Language from the ESO_General section of Program.SettingsFile, with "en" as the
        /// fallback.
        /// </summary>
        public static string GameLanguage
        {
            get
            {
                string lang = NativeMethods.GetSetting("ESO_General", "Language", Program.SettingsFile, typeof(string), "en");

                // Only "default", "en", "fr" and "de" are passed through. Any other stored value
                // comes back as "en".
                if (lang == "default" || lang == "en" || lang == "fr" || lang == "de") return lang;
                else return "en";
            }
        }

        public static LoginType LoginMethod
        {
            get
            {
                // The comparisons are exact and case-sensitive. A stored value of "Steam"
                // therefore gives LoginType.Default, not Steam.
                string lt = NativeMethods.GetSetting("ESO_General", "LoginType", Program.SettingsFile, typeof(string), "default");

                if(lt == "user") return LoginType.User;
                else if (lt == "steam") return LoginType.Steam;
                else return LoginType.Default;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public ESOContext(string name, string title, string[] uninstallDisplay, string[] executables, string arguments, HookContext.HookType hookMode, Form mainForm, int steamId = 0, HookContext.FeatureFlags flags = FeatureFlags.None, bool hasTabPage = true) : base(name, title, uninstallDisplay, executables, arguments, hookMode, mainForm, steamId, flags, hasTabPage)
        {
            // A game that is not installed keeps the arguments it was given and gets no settings
            // tab.
            if (!IsInstalled) return;

            if (GameLanguage != "default")
            {
                // This replaces the arguments passed to the constructor. The trailing space keeps
                // any Steam text added next as a separate token. For example, "fr" with Steam
                // gives "Language.2=fr viewer_id= onetime_token= product_id=215828 is_steam=true".
                Arguments = "Language.2=" + GameLanguage + " viewer_id= onetime_token= ";
            }

            // A forced Steam login always adds the Steam arguments. A forced User login never adds
            // them. Default adds them only when installScript.vdf exists three directories above
            // ProcessDirectory.
            if ((File.Exists(ProcessDirectory + "/../../../installScript.vdf") && LoginMethod != LoginType.User) || LoginMethod == LoginType.Steam)
            {
                Arguments += "product_id=215828 is_steam=true";
            }

            // The tab is built only when hasTabPage was true.
            if (HasTabPage) SetupSettingsTab();
        }

        /// <summary>
        /// Setup the settings tab.
        /// </summary>
        protected override sealed void SetupSettingsTab()
        {
            // The base setup runs first. The tab is then attached to the settings form's tab
            // control before any controls are added to it.
            base.SetupSettingsTab();
            ContextSettings.AddTabPage(Program.SettingsForm.SettingsTabs, SettingsTab);

            // Each check box is bound to a key in the ESO_Graphics section. NewLine moves the next
            // control to a new row.
            SettingsTab.AddCheckBox("Enable Low Quality Models", "ESO_Graphics", "EnableLowQualityModels", "Toggles low quality meshes on models.\n\nThis has a high performance cost if disabled but also makes the game look much better.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Fog", "ESO_Graphics", "EnableFog", "Toggles fog.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Stereo 3D", "ESO_Graphics", "EnableStereoscopic3D", "Toggles stereoscopic 3d.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Center Shadows", "ESO_Graphics", "EnablePlayerCenterShadows", "Toggles the circular shadow under actors feet.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Exaggerated Lighting", "ESO_Graphics", "EnableExaggeratedLighting", "Toggles an unnatural lighting on actors.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Color Correction", "ESO_Graphics", "EnableColorCorrection", "Toggles a color correction filter.\n\nFor the in-game gamma slider to work, this must be enabled.\nFor the Hook64 gamma ramp to work, this must be disabled.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Light Glow", "ESO_Graphics", "EnableLightGlow", "Toggles the light glow on some objects such as lamps.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Light Glare", "ESO_Graphics", "EnableLightGlare", "Toggles the light glare on some objects like the wayshrine fire.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Border Shadow", "ESO_Graphics", "EnableBorderShadow", "Toggles the black shadow border around the screen.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Grass", "ESO_Graphics", "EnableGrass", "Toggles grass.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable Grass Shadows", "ESO_Graphics", "EnableGrassShadows", "Toggles the shadows cast by grass.");
            SettingsTab.NewLine();

            SettingsTab.AddCheckBox("Enable High Res Shadows", "ESO_Graphics", "EnableHighResShadows", "Toggles high resolution actor shadows.");
            SettingsTab.NewLine();

            SettingsTab.AddLabel("Language:", "Sets the display language for the ESO Client.");
            // The first array holds the stored values and the second holds the labels shown,
            // paired by index. GameLanguage reads the stored value.
            SettingsTab.AddComboBox(new string[] { "default", "en", "fr", "de" }, new string[] { "Default", "English", "French", "German" }, "ESO_General", "Language");
            SettingsTab.NewLine();

            SettingsTab.AddLabel("Force Login:", "Forces a login type. (User or Steam)");
            // These stored values must stay lowercase and match the strings that LoginMethod
            // compares against.
            SettingsTab.AddComboBox(new string[] { "default", "user", "steam" }, new string[] { "Default", "User", "Steam" }, "ESO_General", "LoginType");
            SettingsTab.NewLine();

            SettingsTab.AddLabel("Min. Obj. Draw:", "Determines the minimum distance as to how far objects will be drawn.\n\nGame Default: 0.400000006");
            // The draw-distance text boxes are bound with type float under ESO_Graphics.
            SettingsTab.AddTextBox("ESO_Graphics", "ObjectDrawDistanceMin", typeof(float));
            SettingsTab.NewLine();

            SettingsTab.AddLabel("Max. Obj. Draw:", "Determines the maximum distance as to how far objects will be drawn.\n\nGame Default: 2.00000000");
            SettingsTab.AddTextBox("ESO_Graphics", "ObjectDrawDistanceMax", typeof(float));
            SettingsTab.NewLine();

            SettingsTab.AddLabel("3rd Person FOV:", "Sets the third person field of view. Set to 0 to disable any adjustments.\n\nGame Default: 0.8726646304\nRange: 0.75 to 3.0");
            // The first- and third-person field-of-view text boxes are bound to separate keys.
            SettingsTab.AddTextBox("ESO_Graphics", "ThirdPersonFieldOfView", typeof(float));
            SettingsTab.NewLine();

            SettingsTab.AddLabel("1st Person FOV:", "Sets the first person field of view. Set to 0 to disable any adjustments.\n\nGame Default: 0.8726646304\nRange: 0.75 to 3.0");
            SettingsTab.AddTextBox("ESO_Graphics", "FirstPersonFieldOfView", typeof(float));
        }

        /// <summary>
        /// Default means no forced login. LoginMethod returns it for any value other than "user" or
        /// "steam".
        /// </summary>
        public enum LoginType
        {
            Default = 0,
            User = 1,
            Steam = 2,
        }
    }
}
