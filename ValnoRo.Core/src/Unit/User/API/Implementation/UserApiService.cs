/*
 * Fetches the signed-in user's profile by posting an empty object, the string "300" and the
 * GetProfile command name through the private REST service, and returns its wrapped result
 * unchanged.
 */
using ValnoRo.Core.Common.Models;
using ValnoRo.Core.Unit.Network.Enums;
using ValnoRo.Core.Unit.Network.Rest.Interfaces;
using ValnoRo.Core.Unit.User.API.Interfaces;
using ValnoRo.Core.Unit.User.Models;
using System.Threading.Tasks;

namespace ValnoRo.Core.Unit.User.API.Implementation
{
	internal class UserApiService : IUserApiService
	{
		private readonly IPrivateRestApiService _privateRestApiService;

		public UserApiService(IPrivateRestApiService privateRestApiService)
		{
			_privateRestApiService = privateRestApiService;
		}

		public Task<TryApiResult<Profile>> GetProfile()
		{
			return _privateRestApiService.TryPostAsync<object, Profile>(new object(), 300.ToString(), UserApiCommand.GetProfile.Name);
		}
	}
}
