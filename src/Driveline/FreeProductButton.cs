/*
 * Inspector-set button data: a free operation, a prize amount and a label for it.
 */
using UnityEngine;

namespace Driveline
{
    public class FreeProductButton : MonoBehaviour
    {
        [SerializeField]FreeOperation operation;
        [SerializeField]int prize;
        [SerializeField]UILabel prizeLabel;

        void OnClick()
        {
        }
    }
}
