/*
 * Shows one combatant in battle: a sprite, an animator and an icon with a number for the enemy's
 * next action. Awake asks the battle view for a head-top state bar. InitCharacter then connects
 * the character model's health, max-health, armour and condition updates to that bar. Update keeps
 * the bar above the character as it moves. The three selection flags decide the sprite tint and
 * the bar's select marker. OnDead removes the view and its bar after half a second.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

// 人物在战斗中的表现
public class CharacterView : MonoBehaviour
{
	public SpriteRenderer CharacterImage;
	public Animator m_animator;
	public SpriteRenderer acionIcon;
	public TextMesh actionNum;

	/// <summary>
	/// Selection flags: each setter returns early when its flag already has the requested value, so
	/// the tint is not reapplied.
	/// </summary>
	public bool SelectedState;
	public bool PreSelectedState;
	public bool CannotPreSelectedState;
	//锁定状态

	public CharacterStateBar healthBar;
	public CharacterInBattleModel characterInBattleModel;

    private Vector3 lastPos;

    /// <summary>
    /// Action type last shown by ShowNextTurnAction.
    /// </summary>
    public int EnemyIntentions;

	private void Awake()
	{
		m_animator = GetComponent<Animator>();
		CharacterImage = transform.Find("Character_Sprite").GetComponent<SpriteRenderer>();
		acionIcon = transform.Find("AcionIcon").GetComponent<SpriteRenderer>();

		actionNum = acionIcon.transform.Find("NumText").GetComponent<TextMesh>();
		acionIcon.gameObject.SetActive(false);

		// The bar lives in the battle UI rather than under this object. DestoryView destroys it
		// separately.
		healthBar = ViewBase<BattleMainView>.Instance.AddOneCharacterStateBar();
	}

	/// <summary>
	///   <para>创建角色、敌人图片、bar，为characterInBattleModel BindView函数绑定对应UI表现的函数</para>
	///   <para />
	/// </summary>
	public void InitCharacter(bool isHero, CharacterInBattleModel characterInBattleModel)
	{
		this.characterInBattleModel = characterInBattleModel;
        this.healthBar.InitCharacterStateBar(isHero, characterInBattleModel.health.GetMaxValue(), characterInBattleModel.health.GetValue());
        CharacterImage.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite(characterInBattleModel.Character.SpritePackage, characterInBattleModel.Character.Sprite);

		characterInBattleModel.bindEvent(this.healthBar.OnChangeHealthMax, this.healthBar.OnChangeHealth, this.healthBar.OnChangeDefendsValue);
		characterInBattleModel.UpdataConditionView = this.healthBar.OnConditionChange;
		if (characterInBattleModel.Character.Race == "item") {
            m_animator.SetFloat("Float_Idle", 0.0f);
        }

        // The current position is recorded, so Update moves the bar only after the character moves
        // away from it.
        this.lastPos = this.transform.localPosition;
        // Puts the action icon above the sprite: a 250-pixel-high sprite gives 2.5 + 0.8 = 3.3
        // units above ActionIconPos.y. z = -1 draws it in front of the character.
        acionIcon.transform.localPosition = new Vector3(characterInBattleModel.Character.ActionIconPos.x, characterInBattleModel.Character.ActionIconPos.y + CharacterImage.sprite.rect.height / 100 + 0.8f, -1);
	}

    void Update()
    {
        if (healthBar != null && lastPos != this.transform.localPosition)
        {
            // The bar follows only horizontally: local x 2.5 becomes UI x 250, and y stays at 450.
            healthBar.transform.localPosition = new Vector3(this.transform.localPosition.x * 100, 450, 0);
            this.lastPos = this.transform.localPosition;
        }
    }

	/// <summary>
	/// "Attack" and "Hurt" become side-specific triggers, Right for objects tagged Enemy and Left
	/// otherwise. Any other name is passed to the animator unchanged.
	/// </summary>
	public void PlayAnimation(string triggerName)
	{
		if (triggerName == "Attack")
		{
			if (this.gameObject.CompareTag("Enemy"))
			{
				this.m_animator.SetTrigger("Trigger_RightAttack");
			}
			else
			{
				this.m_animator.SetTrigger("Trigger_LeftAttack");
			}
		}
		else if (triggerName == "Hurt")
		{
			if (this.gameObject.CompareTag("Enemy"))
			{
				this.m_animator.SetTrigger("Trigger_RightHunt");
			}
			else
			{
				this.m_animator.SetTrigger("Trigger_LeftHunt");
			}
		}
		else
		{
			this.m_animator.SetTrigger(triggerName);
		}
	}

    public void RageSwitch(int state)
    {
    }

	public void ShowNextTurnAction(EnemyAction het)
	{
		int adjustedDamage = 0;
		string actionNumText = string.Empty;
		int atype = 0;
		HighAction playerActiveHighAction = BattleHelper.GetMainAction(het.TurnActions, out atype);
        // A positive type already stored on the action takes precedence. Otherwise the type from
        // GetMainAction is written back into het, so later calls show the same intent.
        if (het.actionType > 0)
        {
            atype = het.actionType;
        }
        else
        {
            het.actionType = atype;
        }
        this.acionIcon.gameObject.SetActive(true);
		switch (atype)
		{
            case 1:
            case 2:
				if (atype == 1)
				{
					this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_01");
				}
				else
				{
					this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_02");
				}
                // The damage comes from the first value of the first BaseAction1 entry. Only melee
                // and ranged damage actions are adjusted and shown; any other first action leaves
                // the number at 0.
                int damage = AttributeInterPreter.ConvorStringToInt(playerActiveHighAction.BaseAction1[0].values[0], characterInBattleModel, BattleHelper.GetHeroData(), null, playerActiveHighAction, null);
                if (playerActiveHighAction.BaseAction1[0].name.Equals("TB_Damage_Melee"))
                {
                    //该身份对本次攻击是否有DOM未处理的负面buff
                    adjustedDamage = this.characterInBattleModel.GetMeleeAttackNum(damage);

                }
                else if (playerActiveHighAction.BaseAction1[0].name.Equals("TB_Damage_Range"))
                {
                    //该身份对本次攻击是否有DOM未处理的负面buff
                    adjustedDamage = this.characterInBattleModel.GetRangeAttackNum(damage);
                }

                playerActiveHighAction.actionWorkTime = AttributeInterPreter.ConvorStringToInt(playerActiveHighAction.PreActionWorkTime, characterInBattleModel, BattleHelper.GetHeroData(), null, playerActiveHighAction, null);
                if (playerActiveHighAction.actionWorkTime > 1)
                {
                    // Multi-hit attacks read as damage times hits, for example "12X3".
                    actionNumText = $"{adjustedDamage}X{playerActiveHighAction.actionWorkTime}";
                }
                else
                {
                    actionNumText = $"{adjustedDamage}";
                }
                
				break;
			case 3:
				this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_03");
				break;
			case 4:
				this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_04");
				break;
			case 5:
				this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_05");
				break;
			case 6:
				this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_06");
				break;
			case 7:
				this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_07");
				break;
            case 9:
                this.acionIcon.sprite = SingletonComponent<AssetbundleLoader>.Instance.LoadSprite("icons", "Action_10");
                break;
			default:
				this.acionIcon.gameObject.SetActive(false);
				break;
		}
        EnemyIntentions = atype;
        this.acionIcon.gameObject.SetActive(true);

        // Only types 1 and 2 set a number, so the text is hidden for every other intent.
        if (actionNumText != string.Empty)
		{
			this.actionNum.gameObject.SetActive(true);
			this.actionNum.text = actionNumText;
		}
		else
		{
			this.actionNum.gameObject.SetActive(false);
		}
	}

	public void OnCanNotPreSelect(bool selectState)
	{
		if (CannotPreSelectedState == selectState)
		{
			return;
		}
		// Becoming unselectable also clears SelectedState and tints the sprite green.
		if (selectState)
		{
            this.CannotPreSelectedState = true;
			this.SelectedState = false;
			this.CharacterImage.color = Utils_Color.Green_Character;
		}
		else
		{
            this.CannotPreSelectedState = false;
            this.CharacterImage.color = Color.white;
		}
	}

	public void OnPreSelect(bool selectState)
	{
		if (PreSelectedState == selectState)
		{
			return;
		}
		if (selectState)
		{
			this.PreSelectedState = true;
			this.CharacterImage.color = Utils_Color.Green_Character;
		}
		else
		{
			// Leaving pre-selection also drops any full selection.
			this.PreSelectedState = false;
			this.SelectedState = false;
			this.CharacterImage.color = Color.white;
		}
	}

	public void OnSelect(bool selectState)
	{
		if (SelectedState == selectState)
		{
			return;
		}
        healthBar.SetSelectState(selectState);
        if (selectState)
        {
            this.SelectedState = true;
            this.CharacterImage.color = Color.white;
        }
        else
        {
            this.SelectedState = false;
            // On deselect, a character that is still unselectable goes back to the green tint
            // instead of white.
            if (CannotPreSelectedState)
            {
                CharacterImage.color = Utils_Color.Green_Character;
            }
            else
            {
                this.CharacterImage.color = Color.white;
            }

        }
	}
    public void OnDead()
    {
        // Invoke calls DestoryView by its name as a string, so renaming that method would silently
        // stop the cleanup.
        Invoke("DestoryView", 0.5f);
    }

    public void DestoryView()
    {
        GameObject.Destroy(healthBar.gameObject);
        GameObject.Destroy(this.gameObject);
    }
}
