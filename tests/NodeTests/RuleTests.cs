/*
 * Tests node rules that need no database, calling each type directly and comparing with fixed
 * values. They cover how NodeFault turns raw error numbers into node codes and descriptions, and
 * how NodeBase.ConvertToKB rounds sizes. They also cover how NodeTransaction maps file extensions,
 * joins and splits parameters and converts request statuses, and that FRS rejects an unknown
 * method.
 */
using System;
using Xunit;
using Fenrofen.Web.NodeEngine;
using Node.Data;

namespace NodeTests
{
	/// <summary>
	/// Rules the node's jobs rest on that need no database.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// Several raw numbers can share one code. Both -1 and the unlisted 12345 fall to
		/// E_InternalError, which shows unknown numbers get a default. The number passed in is kept
		/// unchanged as ErrorNumber.
		/// </summary>
		[Theory]
		[InlineData(201, NodeFault.NodeErrorCode.E_InvalidParameter)]
		[InlineData(8144, NodeFault.NodeErrorCode.E_InvalidParameter)]
		[InlineData(229, NodeFault.NodeErrorCode.E_AccessRight)]
		[InlineData(2812, NodeFault.NodeErrorCode.E_Query)]
		[InlineData(-4, NodeFault.NodeErrorCode.E_TransactionId)]
		[InlineData(-14, NodeFault.NodeErrorCode.E_FeatureUnsupported)]
		[InlineData(208, NodeFault.NodeErrorCode.E_InvalidSQL)]
		[InlineData(-21, NodeFault.NodeErrorCode.E_InvalidToken)]
		[InlineData(0, NodeFault.NodeErrorCode.E_RequestSuccessFull)]
		[InlineData(-1, NodeFault.NodeErrorCode.E_InternalError)]
		[InlineData(12345, NodeFault.NodeErrorCode.E_InternalError)]
		public void FaultNumbersMapToNodeCodes(int number, NodeFault.NodeErrorCode code)
		{
			NodeFault fault = new NodeFault(number);
			Assert.Equal(code, fault.ErrorCode);
			Assert.Equal(number, fault.ErrorNumber);
		}

		[Fact]
		public void FaultCodesCarryTheirDescriptions()
		{
			Assert.Equal("User authentication failed.", new NodeFault(NodeFault.NodeErrorCode.E_UnknownUser).Description);
			// A description can be reached from a raw number too: -4 maps to E_TransactionId and
			// takes that code's text.
			Assert.Equal("A transaction ID could not be found.", new NodeFault(-4).Description);
			Assert.Equal(string.Empty, new NodeFault(NodeFault.NodeErrorCode.E_RequestSuccessFull).Description);
			// The loop covers every value of the enum, so any code whose description comes out as
			// "Unknown." fails here.
			foreach (NodeFault.NodeErrorCode code in Enum.GetValues(typeof(NodeFault.NodeErrorCode)))
				Assert.NotEqual("Unknown.", new NodeFault(code).Description);
		}

		[Fact]
		public void SizesRoundToKilobytesWithAOneKilobyteFloor()
		{
			// Worked values: 10 bytes is about 0.01 KB, below the floor, so the result is 1.00.
			// 1536 bytes with one decimal gives 1.5, and 2048 with none gives 2.
			Assert.Equal(1.00m, NodeBase.ConvertToKB(10, 2));
			Assert.Equal(2m, NodeBase.ConvertToKB(2048L, 0));
			Assert.Equal(1.5m, NodeBase.ConvertToKB(1536, 1));
		}

		[Fact]
		public void FileExtensionsGiveTypeAndContent()
		{
			NodeTransaction tran = new NodeTransaction();
			Assert.Equal("text/xml", tran.GetFileType(".xml"));
			// Extensions match regardless of case, as ".Zip" and ".XML" show. An unlisted
			// extension such as .pdf falls to octet-stream and BIN, while an empty one gives
			// OTHER.
			Assert.Equal("application/x-zip-compressed", tran.GetFileType(".Zip"));
			Assert.Equal("application/octet-stream", tran.GetFileType(".pdf"));
			Assert.Equal("XML", tran.GetFileContent(".XML"));
			Assert.Equal("OTHER", tran.GetFileContent(""));
			Assert.Equal("BIN", tran.GetFileContent(".pdf"));
		}

		[Fact]
		public void ParametersJoinAndSplitOnCommas()
		{
			NodeTransaction tran = new NodeTransaction();
			Assert.Equal("WA,Olympia", tran.ParametersToString(new string[] { "WA", "Olympia" }));
			// A null array joins to an empty string rather than throwing.
			Assert.Equal(string.Empty, tran.ParametersToString(null));
			Assert.Equal(new string[] { "WA", "Olympia" }, tran.StringToParameters("WA,Olympia"));
		}

		[Fact]
		public void RequestStatusesConvertBothWays()
		{
			NodeTransaction tran = new NodeTransaction();
			Assert.Equal(NodeTransaction.RequestStatus.Completed, tran.GetRequestStatus(3));
			Assert.Equal(NodeTransaction.RequestStatus.Failed, tran.GetRequestStatus(9));
			Assert.Equal(NodeTransaction.RequestStatus.Pending, tran.ConvertToRequestStatus("Pending"));
			// ConvertToRequestStatus is case sensitive: "Pending" gives Pending, but "pending"
			// does not match and comes back as Received.
			Assert.Equal(NodeTransaction.RequestStatus.Received, tran.ConvertToRequestStatus("pending"));
			Assert.Equal(5, tran.GetRequestStatuses().Count);
		}

		[Fact]
		public void UnknownFrsMethodGivesNothingBeforeAnyDatabaseWork()
		{
			IDataFlowRequestProcessor frs = new FRS();
			// The connection string names no real server. The test can only pass if ProcessRequest
			// rejects the unknown method name and returns an empty string before it opens any
			// connection.
			Assert.Equal(string.Empty, frs.ProcessRequest("Data Source=nowhere", "/tmp/", "getFacilityByPlanet", 0, 0, new string[] { "WA", "x" }));
		}
	}
}
