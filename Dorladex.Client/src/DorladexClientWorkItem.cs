/*
 * Wraps one service call so it can be run, retried after a token refresh, or failed. Execute
 * passes OnResult to executeCallback as the completion; a "TokenExpired" error hands the item to
 * refreshCallback instead of completing it, so the item can run again later; any other result, or
 * a call to Fail, stores the response and passes it to responseCallback.
 */
using System;
using Dorladex.Models;

namespace Dorladex
{
	internal class DorladexClientWorkItem
	{
		private readonly Action<Action<ServiceResponse>> executeCallback;
		private readonly Action<DorladexClientWorkItem> refreshCallback;
		private readonly Action<ServiceResponse> responseCallback;

		private ServiceResponse response;

		public DorladexClientWorkItem(Action<Action<ServiceResponse>> executeCallback, Action<DorladexClientWorkItem> refreshCallback, Action<ServiceResponse> responseCallback)
		{
			this.executeCallback = executeCallback;
			this.refreshCallback = refreshCallback;
			this.responseCallback = responseCallback;
		}

		public void Execute()
		{
			OnExecuted();
		}

		public void Fail(ServiceResponse response)
		{
			this.response = response;
			OnCompleted();
		}

		private void OnResult(ServiceResponse response)
		{
			// Intercept "Token Expired" responses and refresh the token
			if (IsTokenExpired(response))
			{
				// responseCallback is not called here, so the caller sees only the result after
				// the refresh.
				refreshCallback(this);
				return;
			}

			this.response = response;
			OnCompleted();
		}

		private bool IsTokenExpired(ServiceResponse response)
		{
			return response.Error != null && response.Error.Code == "TokenExpired";
		}

		private void OnExecuted()
		{
			executeCallback(OnResult);
		}

		private void OnCompleted()
		{
			responseCallback(response);
		}
	}
}
