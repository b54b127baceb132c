using UnityEngine;
using data;

namespace manager
{
	/**
	 * This class contains the logic if funds has to be spent.
	 * E.g - if, Dog has to be unlocked outside mystery box but we don't have sufficient feather.
	 * */
	public class AvailableFundsSpendingManager
	{
		#region Singleton Implementation
		private AvailableFundsSpendingManager ()
		{
		}

		private static AvailableFundsSpendingManager instance = null;

		/// <summary>
		/// Not thread-safe; meant for Unity's main thread.
		/// </summary>
		public static AvailableFundsSpendingManager getInstance ()
		{
			if (instance == null) {
				instance = new AvailableFundsSpendingManager ();
			}

			return instance;
		}

		public static void ClearInstance()
		{
			instance = null;
		}

		#endregion

		private FundsData fundsData;

		#region public method

		/*
		 * Checks for the availability of Funds in player's total possession.
		 */
		public void CheckForFundAvailability (FundsData fundsData, bool showConfirmDialog)
		{
			this.fundsData = fundsData;
			if (showConfirmDialog && fundsData.fundAmount > 0) {
				AlertDialog alertDialog = new AlertDialog ();
				string confirmationMessage = string.Empty;
				switch (fundsData.fundType) {
				case Funds.FUND_TYPE_FEATHER:
					confirmationMessage = string.Format (StringsConstants.payFeather, fundsData.fundAmount);
					break;
				case Funds.FUND_TYPE_COIN:
					confirmationMessage = string.Format (StringsConstants.payCoin, fundsData.fundAmount);
					break;
				// Food shows the dialog with an empty message.
				case Funds.FUND_TYPE_FOOD:
					// Not applicable at the moment
					break;
				}
				DialogManager.GetInstance ().ShowAlertDialog (StringsConstants.empty, confirmationMessage, StringsConstants.ok, StringsConstants.cancel,
					false, OkFunction, CancelFunction);
			} else {
				CheckForFundAvailability (fundsData.fundType, fundsData.fundAmount);
			}
		}

		public class FundsData
		{
			public Funds fundType;
			public int fundAmount;

			/**
			 * This method is used to describe the details of the order that has to be unlocked.
			 * */
			public FundsData (Funds fundType, int fundAmount)
			{
				this.fundType = fundType;
				this.fundAmount = fundAmount;
			}

			/**
			 * This method triggers what to do if player hast sufficient fund.
			 * E.g - Unlocks the order.
			 * */
			public event AvailableFundsCheckListner hasSufficientFundsEvent;
			
			/**
			 * This method triggers what to do if player hast insufficient fund.
			 * E.g - For feather -> Open shop dialog.
			 * */
			public event AvailableFundsCheckListner hasNoSufficientFundsEvent;

			/**
			 * Trigger this event when player cancels the action after the confirm dialog.
			 * */
			public event AvailableFundsCheckListner confirmDialogCancelEvent;


			public void OnHasSufficientFundsEvent ()
			{
				if (hasSufficientFundsEvent != null) {
					hasSufficientFundsEvent ();
				}
			}

			/// <summary>
			/// The switch has no effect; the listener is called for every fund type.
			/// </summary>
			public void OnHasNoSufficientFundsEvent (Funds fundType)
			{
				if (hasNoSufficientFundsEvent != null) {
					switch (fundType) {
					case Funds.FUND_TYPE_COIN:
						break;
					case Funds.FUND_TYPE_FEATHER:
						break;
					case Funds.FUND_TYPE_FOOD:
						break;
					}
					hasNoSufficientFundsEvent ();
				}
			}

			public void OnConfirmDialogCancelEvent ()
			{
				if (confirmDialogCancelEvent != null) {
					confirmDialogCancelEvent ();
				}
			}
		}
		#endregion


		#region private methods

		/// <summary>
		/// Compares against the current balance without spending anything; handlers do any
		/// deduction. Food fires neither event.
		/// </summary>
		private void CheckForFundAvailability (Funds fundType, int fundAmount)
		{
			fundsData.fundType = fundType;
			fundsData.fundAmount = fundAmount;
			switch (fundType) {
			case Funds.FUND_TYPE_FEATHER:
				if (DataManager.GetInstanse ().userData.feather >= fundAmount) {
					fundsData.OnHasSufficientFundsEvent ();
				} else {
					fundsData.OnHasNoSufficientFundsEvent (fundType);
				}
				break;
			case Funds.FUND_TYPE_COIN:
				if (DataManager.GetInstanse ().userData.coin >= fundAmount) {
					fundsData.OnHasSufficientFundsEvent ();
				} else {
					fundsData.OnHasNoSufficientFundsEvent (fundType);
				}
				break;
			case Funds.FUND_TYPE_FOOD:
				break;
			}
		}

		public void OkFunction ()
		{
			DialogManager.GetInstance ().HideAlertDialog ();
			CheckForFundAvailability (fundsData.fundType, fundsData.fundAmount);
		}

		public void CancelFunction ()
		{
			DialogManager.GetInstance ().HideAlertDialog ();
			fundsData.OnConfirmDialogCancelEvent ();
		}
		#endregion
	}
}
