/*
 * Populate copies one rider's data into the labels, and ClosePopup hides the popup and clears the
 * opening row's visibility flag so that row's state matches the screen.
 */
using UnityEngine;

/// <summary>
/// The popup with a rider's details, opened from a team row (parent): name, speciality, age, build,
/// nationality, energy and the four skills.
/// </summary>
public class RiderDetailsPopup : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel TypeLabel;
    public UILabel AgeLabel;
    public UILabel HeightLabel;
    public UILabel WeightLabel;
    public UILabel NationalityLabel;
    public UILabel EnergyLabel;
    public UILabel StaminaLabel;
    public UILabel SpeedLabel;
    public UILabel CardioLabel;
    public UILabel StrengthLabel;

    public TeamPanelRow parent;

    public void Populate(CyclistData cyclist)
    {
        NameLabel.text = cyclist.FullName;
        // The key is the rider type's name with an ID_ prefix, while nationality below uses its
        // upper-cased name as the key.
        TypeLabel.text = Localization.Localize("ID_" + cyclist.Type);
        AgeLabel.text = cyclist.Age.ToString();
        HeightLabel.text = cyclist.Height.ToString();
        WeightLabel.text = cyclist.Weight.ToString();
        NationalityLabel.text = Localization.Localize(cyclist.Nationality.ToString().ToUpper());
        // Energy is divided by 100 and truncated before the percent sign; 8550 becomes 85.5, shown
        // as 85%.
        EnergyLabel.text = (int)(cyclist.Energy / 100f) + "%";
        StaminaLabel.text = cyclist.StaminaParam.ToString();
        SpeedLabel.text = cyclist.SpeedParam.ToString();
        CardioLabel.text = cyclist.CardioParam.ToString();
        StrengthLabel.text = cyclist.StrengthParam.ToString();
    }

    public void ClosePopup()
    {
        Singleton<SoundManager>.Instance.PlaySound("MENU_SELECT");
        gameObject.SetActive(false);
        // With no parent row set, closing only plays the select sound and hides the popup.
        if (parent != null)
            parent.isDetailsPopupVisible = false;
    }
}
