/*
 * Runs the age registration flow: an age input window, then a confirmation window, then a birth
 * date request to the server. Initialize loads both windows asynchronously and hides them.
 * ExecAgeRegisterProcess opens the input window, or sets open_request so the load callback opens
 * it later. Confirming sends the stored year and month, cancelling the confirmation returns to
 * input, and cancelling input raises OnCancelAgeRegisterFunc. OnReceiveAgeRegister closes the
 * confirmation and raises OnCompleteAgeRegisterFunc.
 */
using UnityEngine;

namespace ui.cmn
{
	public class AgeRegisterExecutor
	{
		#region End Events

		public event System.Action OnCompleteAgeRegisterFunc = null;
		public event System.Action OnCancelAgeRegisterFunc = null;

		#endregion

		//年齢入力ウインドウ
		CmnAgeInputWindow ageInputWindow = null;
		//年齢設定成功してよろしいですか？ウインドウ
		CmnWindow02 confirmWindow = null;
		//AgeRegisterExecutor内部で使い送信する生年月日
		int sendYear = 0;
		int sendMonth = 0;

		/// <summary>
		/// Set when opening is requested before the input window has loaded; the window's load
		/// callback consumes it.
		/// </summary>
		bool open_request = false;

		public bool Initialize()
		{
			//年齢入力ウインドウ作成
			UIMgr.create2DAsync("Cmn_WindowAgeChk", Global.ANCHOR.C, Global.LAYER.N, (obj)=>
			{
				if(obj == null)
				{
					return;
				}

				ageInputWindow = obj.GetComponent<CmnAgeInputWindow>();
				if(ageInputWindow != null)
				{
					ageInputWindow.Initialize();
					ageInputWindow.OnRegisterFunc += OnDecisionAgeInput;
					ageInputWindow.OnCancelFunc += OnCancelAgeInput;
				}
				obj.SetActive(false);
				if( open_request )
				{
					open_request = false;
					ageInputWindow.Open();
				}
			});

			//生年月日確認ウインドウ作成
			UIMgr.create2DAsync("Cmn_Window02", Global.ANCHOR.C, Global.LAYER.N, (obj)=>
			{
				if(obj == null)
				{
					return;
				}

				confirmWindow = obj.GetComponent<CmnWindow02>();
				if(confirmWindow != null)
				{
					confirmWindow.Initialize();
					confirmWindow.SetTitleText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 13));
					confirmWindow.SetLeftButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 0));
					confirmWindow.SetRightButtonText(StrTable.getString(StrTable.MAIN_ID.COMMON, 0, 10));
					confirmWindow.onLeftButtonFunc += OnDecisionConfirm;
					confirmWindow.onRightButtonFunc += OnCancelConfirm;
					confirmWindow.notifyBackFunc += OnCancelConfirm;
				}
				obj.SetActive(false);
			});

			return true;
		}

		public void Release()
		{
			if( ageInputWindow != null )
			{
				GameObject.Destroy( ageInputWindow.gameObject );
				ageInputWindow = null;
			}
			
			if( confirmWindow != null )
			{
				GameObject.Destroy( confirmWindow.gameObject );
				confirmWindow = null;
			}
		}
		
		public void ExecAgeRegisterProcess()
		{
			if(ageInputWindow != null)
			{
				ageInputWindow.Open();
			}
			else
			{
				open_request = true;
			}
		}

		//年齢値が入力された
		private void OnDecisionAgeInput(int year, int month)
		{
			// Both windows are used here without null checks, so they must have loaded; the year
			// and month are kept for the later send.
			sendYear = year;
			sendMonth = month;

			ageInputWindow.Close();
			confirmWindow.SetBodyText(StrTable.format(StrTable.MAIN_ID.SHOP, 50, 2, year, month));
			confirmWindow.Open();
		}

		private void OnCancelAgeInput()
		{
			ageInputWindow.Close();			
			if( this.OnCancelAgeRegisterFunc != null )
			{
				this.OnCancelAgeRegisterFunc();
			}
		}

		//確認ウインドウでOKを押した
		private void OnDecisionConfirm()
		{
			// The year is narrowed to short and the month to sbyte for the message; for example,
			// 2000 and 5 fit both.
			proto.PurchaseLimitSetBirthDateSendData sendData = new proto.PurchaseLimitSetBirthDateSendData()
			{
				year = ((short)this.sendYear),
				month = ((sbyte)this.sendMonth),
			};
			
			//送信
			proto_cl.ProtoMgr.Instance.PurchaseLimitSetBirthDateSend(sendData);
		}

		private void OnCancelConfirm()
		{
			confirmWindow.Close();
			// Returns to the input window so the user can correct the date.
			ageInputWindow.Open();
		}

		private void OnReceiveAgeRegister()
		{
			confirmWindow.Close();
			if( this.OnCompleteAgeRegisterFunc != null )
			{
				this.OnCompleteAgeRegisterFunc();
			}
		}
	}

}
