using Taldalio.Services.Vonage;
using Xunit;

namespace VDialer.Tests
{
	public class Click2CallTests : Hosted
	{
		[Fact]
		public void GatewayPlacesCallOrThrowsItsErrorCode()
		{
			Click2Call.VonageService = Click2Call.Service.Click2Call;
			Host.TakeCalls();

			Click2Call.MakeCall("alice", "secret", "15550100002", "4420790000");
			Assert.Contains("CALL alice from 15550100002 to 4420790000", Host.TakeCalls());

			Click2CallException ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("alice", "wrong", "15550100002", "4420790000"));
			Assert.Equal("001", ex.ErrorCode);
			Assert.Equal("Invalid username or password", ex.Message);
			Assert.Equal("", Host.TakeCalls());
		}

		[Fact]
		public void ContactCenterLogsInCallsAndPollsUntilAnswered()
		{
			Click2Call.VonageService = Click2Call.Service.ContactCenter;
			try
			{
				Host.TakeCalls();
				Click2Call.MakeCall("bob", "pw", "15550100009", "4420790000");
				Assert.Contains("CALL bob from 15550100009 to 4420790000", Host.TakeCalls());

				Click2CallException ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("bob", "nope", "15550100009", "4420790000"));
				Assert.Equal("Invalid authentication credentials.", ex.Message);

				ex = Assert.Throws<Click2CallException>(() => Click2Call.MakeCall("bob", "pw", "15550100009", "12"));
				Assert.Equal("{\"Finished\":true,\"CallStatusMessage\":\"FAILED Invalid destination number: 12\"}", ex.Message);
				Assert.Equal("", Host.TakeCalls());
			}
			finally
			{
				Click2Call.VonageService = Click2Call.Service.Click2Call;
			}
		}

		[Fact]
		public void GetNumbersGivesTheAccountsNumbersOrThrows()
		{
			Assert.Equal(new[] { "15550100001", "15550100002" }, Click2Call.GetNumbers("alice", "secret"));
			Assert.Equal("001", Assert.Throws<Click2CallException>(() => Click2Call.GetNumbers("alice", "x")).ErrorCode);
		}
	}
}
