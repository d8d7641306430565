/*
 * カード合成通信用
 */
using System;
using proto;



/// <summary>
/// Static go-between for the fusion screens and ProtoMgr. The Send methods pack their arguments
/// into request objects. The On...Receive methods pass each reply on to whatever subscribed to the
/// matching event.
/// </summary>
public static class CardFusionSender
{
    /// <summary>
    /// The base card and the material lists are put into the request as given; nothing here checks
    /// their lengths or their contents.
    /// </summary>
    public static void ExpFusionSend(long base_uniqid, long[] material_uniqids, int[] material_cardids)
    {
        CardFusionSendData snd = new CardFusionSendData();

        snd.base_uniqid = base_uniqid;
        snd.add_uniqids = material_uniqids;
        snd.add_cardids = material_cardids;

        proto_cl.ProtoMgr.Instance.CardFusionSend(snd);
    }

    public static void EvoFusionSend(long base_uniqid, int to_cardid, long[] material_uniqids, int[] material_cardids)
    {
        CardEvolutionSendData snd = new CardEvolutionSendData();

        snd.base_uniqid = base_uniqid;
        snd.to_cardid = to_cardid;
        snd.add_uniqids = material_uniqids;
        snd.add_cardids = material_cardids;

        proto_cl.ProtoMgr.Instance.CardEvolutionSend(snd);
    }

    private static Action<proto.CardFusionReceiveData, proto.CommonReceiveData> expFusionReceiveHandler;
    /// <summary>
    /// Subscriptions last for one reply only, because each receive method clears its handler after
    /// calling it. A screen must subscribe again before each send whose reply it needs.
    /// </summary>
    public static event Action<proto.CardFusionReceiveData, proto.CommonReceiveData> expFusionReceiveFunc{add{expFusionReceiveHandler += value;} remove{expFusionReceiveHandler -= value;}}
    private static Action<proto.CardEvolutionReceiveData, proto.CommonReceiveData> evoFusionReceiveHandler;
    public static event Action<proto.CardEvolutionReceiveData, proto.CommonReceiveData> evoFusionReceiveFunc{add{evoFusionReceiveHandler += value;} remove{evoFusionReceiveHandler -= value;}}


    //強化合成成功時の処理
    public static void OnExpFusionReceive(CardFusionReceiveData receive_data, CommonReceiveData cmndata)
    {
        if (expFusionReceiveHandler != null)
        {
            expFusionReceiveHandler(receive_data, cmndata);
        }
        // The handler is cleared even when none was set, so a subscriber kept for this reply does
        // not also fire on the next one.
        expFusionReceiveHandler = null;
    }

    //進化合成成功時の処理
    public static void OnEvoFusionReceive(CardEvolutionReceiveData receive_data, CommonReceiveData cmndata)
    {
        if (evoFusionReceiveHandler != null)
        {
            evoFusionReceiveHandler(receive_data, cmndata);
        }
        // Same one-shot reset as the enhancement reply, here for the evolution reply.
        evoFusionReceiveHandler = null;
    }


}
