/*
 * Evolution variant of the base card display. It overrides OnDestroy, Awake and UpdateBaseCard
 * without calling the parent's Awake or UpdateBaseCard, so only the Card20_00 prefab is ever
 * created. That icon is filled through CardIcon20_00 instead of CardIcon10_00.
 */
using UnityEngine;

public class EvoBaseCardUpdater : BaseCardUpdater
{
    protected override void OnDestroy()
    {
        if (baseCardObject != null)
        {
            Object.Destroy(baseCardObject);
            baseCardObject = null;
        }

        // baseCardObject is already null here, so the parent's cleanup finds nothing left to
        // destroy.
        base.OnDestroy();
    }

    protected override void Awake()
    {
        UIMgr.create2DAsync(
             "Card/Card20_00",
             baseLinkSlot.transform,
            (GameObject obj) =>
            {
                if (obj == null)
                {
                    return;
                }

                baseCardObject = obj;
                baseCardObject.SetActive(false);

                Collider[] comps = baseCardObject.GetComponents<Collider>();
                foreach (Collider t in comps)
                {
                    t.enabled = false;
                }

                return;
            },
            this
        );
    }

    public override void UpdateBaseCard(long base_uniqid)
    {
        if (baseCardObject == null)
        {
            // 生成待ち
            return;
        }

        if (base_uniqid == 0)
        {
            // 選択していない
            baseCardObject.SetActive(false);
            return;
        }

        baseCardObject.SetActive(true);

        proto.CardInfo card_info = ServiceLocator<CardMgr>.Instance.GetCardInfoFromUniqID(base_uniqid);
        // cardの反映
        baseCardObject.GetComponent<ui.common.CardIcon20_00>().setDataFromCardInfo(card_info);
    }
}
