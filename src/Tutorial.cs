/*
 * Runs a four-step tutorial panel in which one step's CanvasGroup is visible at a time.
 * AnimateShow resets to the first step and fades the panel in. UI click handlers advance the
 * steps: a gap click drops a gem, the second step moves on by itself after 0.7 s, three clicks
 * swap two gems, and the last click invokes the callback given to AnimateShow. ResetStep restores
 * each step's positions, counters and localized text as that step is entered.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Tutorial : MonoBehaviour
{

	[SerializeField] private List<CanvasGroup> stepCGs;
	
	[Header("Step 1")]
	[SerializeField] private RectTransform step1GemRT;
	[SerializeField] private GameObject step1GapObj;
	[SerializeField] private List<ParticleSystem> step1GemPSs;
	[SerializeField] private TextMeshProUGUI step1Text;
	
	[Header("Step 2")]
	[SerializeField] private TextMeshProUGUI step2Text;

	[Header("Step 3")] 
	[SerializeField] private RectTransform step3Gem1;
	[SerializeField] private RectTransform step3Gem2;
	[SerializeField] private TextMeshProUGUI step3Text;

	[Header("Step 4")]
	[SerializeField] private TextMeshProUGUI step4Text;
	[SerializeField] private RectTransform step4OrigBoosterRT;
	[SerializeField] private RectTransform step4BoosterRT;
	[SerializeField] private List<BoosterText> step4BoosterTexts;

	[Serializable]
	public class BoosterText
	{

		public BoosterType booster;
		public TextMeshProUGUI text;

	}

	private Action OnHide;
	private bool step1GapClicked;
	private int step3ClickCount;
	private Sequence step3Tween;

	public Sequence AnimateShow(Action OnHide)
	{
		var CG = GetComponent<CanvasGroup>();
		// The setup runs inside a callback, so it happens when the sequence plays, not when it is
		// built.
		var seq = DOTween.Sequence().AppendCallback(() =>
		{

			this.OnHide = OnHide;
			CG.alpha = 0;
			foreach (var stepCG in stepCGs)
			{
				stepCG.gameObject.SetActive(false);
			}

			stepCGs[0].gameObject.SetActive(true);
			stepCGs[0].alpha = 1f;
			ResetStep(0);
			
		}).Append(CG.DOFade(1f, 0.2f));
		return seq;
	}

	public Sequence AnimateHide()
	{
		var CG = GetComponent<CanvasGroup>();
		return DOTween.Sequence()
			.Append(CG.DOFade(0f, 0.2f));
	}

	/// <summary>
	/// Fades the current step out, swaps the active objects, resets the next step and fades it in,
	/// taking 0.4 s in all.
	/// </summary>
	private Sequence AnimateShowNextStep(int curI, int nextI)
	{

		return DOTween.Sequence()
			.Append(stepCGs[curI].DOFade(0f, 0.2f)).AppendCallback(() =>
				{
					stepCGs[curI].gameObject.SetActive(false);
					stepCGs[nextI].gameObject.SetActive(true);
					stepCGs[nextI].alpha = 0f;
					ResetStep(nextI);
				})
				.Append(stepCGs[nextI].DOFade(1f, 0.2f));
	}

	private void ResetStep(int index)
	{

		if (index == 0)
		{
			// The gem starts 1500 units up and is brought to the centre by Step1HandleGapClick.
			step1GemRT.anchoredPosition = new Vector2(0, 1500);
			step1GapObj.SetActive(true);
			step1GapClicked = false;
			step1Text.text = Managers.LocalizationManager.GetTAPTOMATCH();
		}
		else if (index == 1)
		{
			step2Text.text = Managers.LocalizationManager.GetWELLDONE();
			// This step has no input, so it starts its own advance to the third step.
			DOTween.Sequence().AppendInterval(0.7f).Append(AnimateShowNextStep(1, 2));
		}
		else if (index == 2)
		{
			step3Text.text = Managers.LocalizationManager.GetTAPTOCHANGECOLORS() + "\n0/3";
			step3Gem1.anchoredPosition = new Vector2(0,70f);
			step3Gem2.anchoredPosition = new Vector2(0,-18.4f);
			step3ClickCount = 0;

		}else if (index == 3)
		{
			step4Text.text = Managers.LocalizationManager.GetTAPTOUSE();
			step4BoosterRT.position = step4OrigBoosterRT.position.WithZ(0);
			foreach (var b in step4BoosterTexts)
			{
				b.text.text = Managers.LocalizationManager.GetBoosterDesc(b.booster);
			}
		}
		
	}
	
	////// HANDLERS //////

	public void Step1HandleGapClick()
	{

		// Allows only one drop and transition per visit to the first step; ResetStep(0) clears the
		// flag.
		if (step1GapClicked)
		{
			return;
		}
		
		step1GapClicked = true;

		DOTween.Sequence()
			.Append(step1GemRT.DOAnchorPos(Vector2.zero, 0.3f).SetEase(Ease.InOutQuad))
			.AppendCallback(() =>
			{
				step1GapObj.SetActive(false);
				Managers.SoundManager.PlayMatch3Clip(1);
				foreach (var ps in step1GemPSs)
				{
					ps.Emit(100);
				}
			}).Insert(0.3f, AnimateShowNextStep(0, 1));

	}

	public void Step3HandleClick()
	{
		// Clicks are ignored while a swap runs; the OnKill below clears the field once the
		// sequence is killed, which DOTween's default autoKill does on completion.
		if (step3Tween != null)
		{
			return;
		}
      	
		step3ClickCount++;
		step3Text.text = Managers.LocalizationManager.GetTAPTOCHANGECOLORS() + $"\n{step3ClickCount}/3";

		Managers.SoundManager.PlayObstacleHitClip();
						
		// Both gems move at once toward each other's positions as read now, so each click swaps
		// them.
		step3Tween = DOTween.Sequence().Insert(0f,step3Gem1.DOAnchorPos(step3Gem2.anchoredPosition, 0.3f))
			.Insert(0f, step3Gem2.DOAnchorPos(step3Gem1.anchoredPosition, 0.3f));
		if (step3ClickCount == 3)
		{
			// On the third click the swap sequence also carries the move to step four, so clicks
			// stay blocked until that finishes.
			step3Tween.Append(AnimateShowNextStep(2, 3));
		}

		step3Tween.OnKill(() =>
		{
			step3Tween = null;
		});
	}

	public void Step4HandleClick()
	{
		// Does nothing if no callback was stored.
		OnHide?.Invoke();
	}
	
}
