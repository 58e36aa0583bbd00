/*
 * Sets up app-wide asset quality and UI language once. Awake calls Init, whose flag makes only the
 * first call, from Awake or elsewhere, choose quality and language. SetupAssetsQuality has its own
 * flag, so repeated direct calls keep the first choice.
 */
using System;



using UnityEngine;



public class Controller : Singleton<Controller>

{

    #region Properties



    public bool QualityHD { get; private set; }

    private bool qualitySetup;
    private bool initialized;



    #endregion

    #region Constructors



    protected Controller()

    {

        QualityHD = false;

        qualitySetup = false;
    }



    #endregion

    #region Monobehaviour methods
    private void Awake()
    {
        Init();
    }

    public void Init()
    {
        if (!initialized)
        {
            initialized = true;
            SetupAssetsQuality();
            UpdateLanguage();
        }
    }

    public void SetupAssetsQuality()

    {

        if (!qualitySetup)

        {

            // Screens taller than 800 pixels select the 2x tk2d asset platform; all others select
            // 1x.
            QualityHD = Screen.height > 800;

            tk2dSystem.CurrentPlatform = QualityHD ? "2x" : "1x";

            qualitySetup = true;

        }

    }



    #endregion

    public void UpdateLanguage()
    {
        // Maps the uppercased system language name to a localization language name; English and
        // any language not listed fall to English.
        switch (Application.systemLanguage.ToString().ToUpper())
        {
            case "ENGLISH":
            default:
                Localization.instance.currentLanguage = "English";
                break;
            case "FRENCH":
                Localization.instance.currentLanguage = "French";
                break;
            case "DANISH":
                Localization.instance.currentLanguage = "Danish";
                break;
            case "GERMAN":
                Localization.instance.currentLanguage = "German";
                break;
            case "NORWEGIAN":
                Localization.instance.currentLanguage = "Norwegian";
                break;
            case "ITALIAN":
                Localization.instance.currentLanguage = "Italian";
                break;
            case "POLISH":
                Localization.instance.currentLanguage = "Polish";
                break;
            case "PORTUGUESE":
                Localization.instance.currentLanguage = "Portuguese";
                break;
            case "SPANISH":
                Localization.instance.currentLanguage = "Spanish";
                break;
        }
    }
}
