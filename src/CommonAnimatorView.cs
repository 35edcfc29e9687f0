/*
 * Plays card animations for removing, upgrading, fusing and duplicating cards on one shared
 * animator prefab, which is instantiated under this view on first open. Each routine opens the
 * view and reparents the given card views onto named anchors inside the animator
 * ("Shuffle/Card_Type", "Duplicate/Card_Type", "Duplicate/Card_Copy"). It then fires a trigger and
 * waits fixed delays timed to the clips. After that it invokes the optional callback and closes
 * the view. RemoveCard, UpGradeCard and CloneCard start their coroutine on this component, while
 * IE_FusionCard is public and has to be started by the caller. CommonPlayAnimation maps a name to
 * the trigger of the same name and, for a few names, a sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonAnimatorView : ViewBase<CommonAnimatorView>
{
    /// <summary>
    /// Assigned only inside Open, so every coroutine calls Open before looking up anchors with Find
    /// on this transform.
    /// </summary>
    private Animator CommonAnimator;
    public override void Open(UnityAction OnInit = null)
    {
        if (!isInit)
        {
            // Runs only while isInit is false; the animator prefab is parented to this view at
            // zero position and unit scale.
            CommonAnimator = SingletonComponent<PrefabManager>.Instance.GetPrefabIns("Prefab/ViewElement/CommonAnimator", Vector3.zero, Vector3.one, this.transform).GetComponent<Animator>();
        }
        base.Open(OnInit);
    }
    public void RemoveCard(CardView cardView1, UnityAction CallBack)
    {
        StartCoroutine(IE_RemoveCard(cardView1, CallBack));
    }
    IEnumerator IE_RemoveCard(CardView cardView1,UnityAction CallBack)
    {
        Open();
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
        // SetParent keeps the world pose by default, so the local position is zeroed to snap the
        // card onto the anchor.
        cardView1.transform.localPosition = Vector3.zero;
        // The card stays visible for about 0.17 s before the sound and trigger fire.
        yield return new WaitForSeconds(0.16666f);
        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
        // The trigger is set directly because the sound was already played above;
        // CommonPlayAnimation("Consume") would play the remove sound a second time.
        CommonAnimator.GetComponent<Animator>().SetTrigger("Consume");
        yield return new WaitForSeconds(0.3f);
        // The card object is returned to the pool once the animation is over, so the caller must
        // not keep using cardView1 after calling RemoveCard.
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView1.gameObject);
        if (CallBack != null)
        {
            CallBack();
        }
        this.Close();
    }
    public void UpGradeCard(CardView cardView1,UnityAction CallBack)
    {
        StartCoroutine(IE_UpGradeCard(cardView1, CallBack));
    }
    IEnumerator IE_UpGradeCard(CardView cardView1, UnityAction CallBack)
    {
        Open();
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView1.transform.localPosition = Vector3.zero;
        // Sound and trigger fire at once here, at default volume, whereas
        // CommonPlayAnimation("Upgrade") passes 0.4; the card is released at 0.83 s and the
        // callback runs at 0.93 s.
        SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)");
        CommonAnimator.GetComponent<Animator>().SetTrigger("Upgrade");
        yield return new WaitForSeconds(0.83f);
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView1.gameObject);
        yield return new WaitForSeconds(0.1f);
        if (CallBack != null)
        {
            CallBack();
        }
        this.Close();
    }
    /// <summary>
    /// Not wrapped in a StartCoroutine helper, so the caller must run it. Timeline: the Fusion
    /// trigger at 0.15 s, both source views released and the fused card shown at 0.8 s, and the
    /// callback and Close at 1.55 s.
    /// </summary>
    public IEnumerator IE_FusionCard(CardView cardView1, CardView cardView2, UnityAction CallBack)
    {
        Open();
        cardView1.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
        cardView1.transform.localPosition = Vector3.zero;
        cardView1.GetBattleCardModel().CardState = BattleCardState.MIDDLE;
        cardView2.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Copy"));
        cardView2.transform.localPosition = Vector3.zero;
        cardView2.GetBattleCardModel().CardState = BattleCardState.MIDDLE;
        //创建融合后卡牌
        BattleCardModel FusionCard = new BattleCardModel(AdventureControl.FusionCard(cardView1.GetCardModel(), cardView2.GetCardModel()), BattleCardState.MIDDLE, false);

        yield return new WaitForSeconds(0.15f);
        CommonPlayAnimation("Fusion");
        yield return new WaitForSeconds(0.65f);
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView1.gameObject);
        SingletonComponent<PrefabManager>.Instance.CardPrefabPool.Release(cardView2.gameObject);
        //将融合后的卡牌加入卡组中
        SingletonComponent<AdventureControl>.Instance.AddCard(FusionCard, null);
        CardView cardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(FusionCard, Vector3.zero, Vector3.one, CommonAnimator.transform.Find("Shuffle/Card_Type"));
        cardView.transform.localPosition = Vector3.zero;

        yield return new WaitForSeconds(0.75f);
        if (CallBack != null)
        {
            CallBack();
        }
        this.Close();
    }
    public void CloneCard(CardView cardView,UnityAction CallBack)
    {
        StartCoroutine(IE_CloneCard(cardView,CallBack));
    }
    IEnumerator IE_CloneCard(CardView cardView,UnityAction CallBack)
    {
        Open();
        cardView.transform.SetParent(CommonAnimator.transform.Find("Duplicate/Card_Type"));
        // Only this path also resets local scale, so the card takes the anchor's scale whatever
        // scale it had under its previous parent.
        cardView.transform.localScale = Vector3.one;
        cardView.transform.localPosition = Vector3.zero;
        cardView.GetBattleCardModel().CardState = BattleCardState.MIDDLE;
        // The copy view is built from the original's BattleCardModel and placed on the
        // "Duplicate/Card_Copy" anchor beside it.
        CardView cloneCardView = SingletonComponent<PrefabManager>.Instance.GetCardPrefab(cardView.GetBattleCardModel(), Vector3.zero, Vector3.one, CommonAnimator.transform.Find("Duplicate/Card_Copy"));
        CommonPlayAnimation("Duplicate");
        yield return new WaitForSeconds(0.835f);
        if (CallBack != null)
        {
            CallBack();
        }
        this.Close();
    }
    //动画播放器
    public void CommonPlayAnimation(string triggerName)
    {
        // Names outside these cases do nothing. Only Destroy, Consume and Upgrade also play a
        // sound, and Upgrade plays it at volume 0.4.
        switch (triggerName)
        {
            case "Destroy"://破坏
                CommonAnimator.SetTrigger("Destroy");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
                break;
            case "Consume"://消耗
                CommonAnimator.SetTrigger("Consume");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/remove");
                break;
            case "Discard":
                CommonAnimator.SetTrigger("Discard");
                break;
            case "Addtohand":
                CommonAnimator.SetTrigger("Addtohand");
                break;
            case "Addtocard":
                CommonAnimator.SetTrigger("Addtocard");
                break;
            case "Turn":
                CommonAnimator.SetTrigger("Turn");
                break;
            case "InstantHand":
                CommonAnimator.SetTrigger("InstantHand");
                break;
            case "Transform":
                CommonAnimator.SetTrigger("Transform");
                break;
            case "Fusion":
                CommonAnimator.SetTrigger("Fusion");
                break;
            case "Duplicate"://复制
                CommonAnimator.SetTrigger("Duplicate");
                break;
            case "Upgrade":
                CommonAnimator.SetTrigger("Upgrade");
                SingletonComponent<AudioManager>.Instance.SoundPlay("CARDS/upgrade(single)",0.4f);
                break;
            case "Shuffle":
                CommonAnimator.SetTrigger("Shuffle");
                break;
            case "Defeat":
                CommonAnimator.SetTrigger("Defeat");
                break;

        }
    }
}
