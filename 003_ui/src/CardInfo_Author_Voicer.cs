/*
 * Fills a card-info panel's two labels from the card's CSV data: author goes to the child
 * Label_IllustText and voicer to Label_CvText. Both children are found by name on first use and
 * cached. setAuthorVoicerData fails only when the data container or the card is missing; an empty
 * field leaves its label's text as it was. AddHeight places the panel below its Awake position by
 * the given amount, so repeated calls replace the shift rather than add to it.
 */
using UnityEngine;

public class CardInfo_Author_Voicer : INSMonoBehaviour
{
    private UILabel m_label_author;
    private UILabel label_author {
        get {
            if(m_label_author == null) {
                Transform label_trans = gameObject.transform.FindChild("Label_IllustText");
				if(label_trans != null) {
                    m_label_author = label_trans.GetComponent<UILabel>();
                }
            }
            return m_label_author;
        }
    }

    private UILabel m_label_voicer;
    private UILabel label_voicer {
        get {
            if(m_label_voicer == null) {
                Transform label_trans = gameObject.transform.FindChild("Label_CvText");
                if(label_trans != null) {
                    m_label_voicer = label_trans.GetComponent<UILabel>();
                }
            }
            return m_label_voicer;
        }
    }

    private Vector3 base_position = Vector3.zero;

    // Method:

    private void Awake()
    {
        // Recorded once so every AddHeight offset is measured from this resting position.
        base_position = transform.localPosition;
    }

	// PublicMethod:

    public bool setAuthorVoicerData(int cardID)
    {
		if(TSingleton<CardDataContainer>.getInstance == null) {
			return false;
		}
		
		CardCsvData card_data = TSingleton<CardDataContainer>.getInstance.getCardCsvData(cardID);
		if(card_data == null) {
			return false;
		}

        setAuthorData(card_data);
        setVoicerData(card_data);
		return true;
	}

    public void AddHeight(float add_height)
    {
        transform.localPosition = new Vector3(base_position.x, base_position.y - add_height, base_position.z);
    }

	// PrivateMethod:

	private bool setAuthorData(CardCsvData card_data)
	{
		string author = card_data.author;
		if(string.IsNullOrEmpty(author)) {
			return false;
		}

		if(label_author != null) {
		    m_label_author.text = author;
		}
		return true;
    }

	private bool setVoicerData(CardCsvData card_data)
	{
		string voicer = card_data.voicer;
		if(string.IsNullOrEmpty(voicer)) {
			return false;
		}

		if(label_voicer != null) {
		    m_label_voicer.text = voicer;
		}
		return true;
    }
}
