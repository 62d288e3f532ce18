/*
 * Closes the generic container over PatientData, whose table GameManager reads through Get.
 */
using Data.DataScripts;

namespace Data
{
    public class PatientDataContainer : GameDataContainer<string, PatientData>
    {
    }
}
