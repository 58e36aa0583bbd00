/*
 * Each public handler plays the menu select sound, then opens the fixed web address held in its
 * private field through Application.OpenURL. The three handlers share no other state.
 */
using UnityEngine;

public class PartnersPanel : MonoBehaviour
{
    private string AsoUrl = "http://www.cycling-race.example/us/";

    private string FestinaUrl = "http://www.festina.com/";

    private string EurosportUrl = "https://play.google.com/store/apps/details?id=com.eurosport.player&hl=en";

    public void VisitAsoSite()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        Application.OpenURL(this.AsoUrl);
    }

    public void VisitFestinaSite()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        Application.OpenURL(this.FestinaUrl);
    }

    public void VisitEurosportSite()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT", false);
        Application.OpenURL(this.EurosportUrl);
    }
}
