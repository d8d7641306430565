/*
 * Keeps at most one rental icon visible. Awake hides them all, and SetRentalIcon shows only the
 * icon whose array index is the arthur type value minus one.
 */
using System.Linq;
using UnityEngine;

public class DeckArthurButtonGroup : INSMonoBehaviour
{
    [SerializeField]
    private GameObject[] rentalIconObjects;

    private void Awake()
    {
        foreach (var item in rentalIconObjects)
        {
            item.SetActive( false );
        }
    }

    public void SetRentalIcon(ARTHUR_TYPE arthur_type)
    {
        foreach (var item in rentalIconObjects.Select( ( obj, idx ) => new { obj = obj, idx = idx } ))
        {
            // Type value 1 maps to index 0. Value 0, or one past the array's end, leaves every
            // icon hidden.
            if(item.idx == (int)arthur_type - 1)
            {
                item.obj.SetActive( true );
            }
            else
            {
                item.obj.SetActive( false );
            }
        }
    }
}
