// Stand-in for Rewired's Rewired.UI.ControlMapper.LanguageData: the texts of the remapping screen in
// one language.
using UnityEngine;

namespace Rewired.UI.ControlMapper
{
    public class LanguageData : ScriptableObject
    {
    }
}
