/*
 * Holds the inspector-set name, point and sub text labels and the finger view of one ability row.
 * Button is not stored: each read searches this object and its children and returns the first
 * Button found.
 */
using UnityEngine;
using UnityEngine.UI;

public class AbilityCell : MonoBehaviour
{
    [SerializeField]
    private Text nameText = default;

    public Text NameText => nameText;

    [SerializeField]
    private Text pointText = default;

    public Text PointText => pointText;

    [SerializeField]
    private Text subText = default;

    public Text SubText => subText;

    public Button Button => GetComponentInChildren<Button>();

    [SerializeField]
    private FingerView finger = default;

    public FingerView Finger => finger;
}
