using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Welletec.GARVANEX.Grpc;

namespace Welletec.GARVANEX.Common.Tests;

public class GrpcTests
{
    [Fact]
    public void MessagesRoundTripThroughTheGeneratedCode()
    {
        var register = new REGISTER
        {
            AgentId = "agent-1", HostName = "pc1.corp.local", PlatformID = 4, State = HostState.Online,
            StateChangeAt = Timestamp.FromDateTime(new DateTime(2025, 3, 1, 8, 0, 0, DateTimeKind.Utc)),
            VersionCurrent = "5.2.0.1", ShortInfo = new SHORT_INFO { LastTaskId = 17, LastState = (int)CommandState.Faulted }
        };
        var products = new INSTALLED_PRODUCTS { AgentId = "agent-1", HostName = "pc1", Force = true, Hash = 42 };
        products.Items.Add(new INSTALLED_PRODUCT
        {
            ProductCode = Guid.NewGuid().ToString("B"), ProductName = "Продукт", Installer = Installer.InnoSetup,
            ChangeState = CollectChangeState.Changed,
            Patches = new INSTALLED_PATCHES { Items = { new INSTALLED_PATCH { PatchCode = "{P}", State = PatchStates.Superseded } } },
            Features = new INSTALLED_FEATURES { Items = { new INSTALLED_FEATURE { Name = "Core", State = InstallState.Local } } }
        });
        var task = new TASK { TaskId = 5, Type = CommandType.InstallByDctx, Parameters = "{}", Hosts = { 1, 2, 3 } };

        Assert.Equal(register, REGISTER.Parser.ParseFrom(register.ToByteArray()));
        Assert.Equal(products, INSTALLED_PRODUCTS.Parser.ParseFrom(products.ToByteArray()));
        Assert.Equal(task, TASK.Parser.ParseFrom(task.ToByteArray()));
        // REGISTER is hand-kept and finds itself in the generated descriptor by index.
        Assert.Equal("REGISTER", REGISTER.Descriptor.Name);
        Assert.Equal("SHORT_INFO", REGISTER.Descriptor.FindFieldByName("shortInfo").MessageType.Name);
    }

    [Fact]
    public void AliasedEnumValuesKeepTheirNumberAndFormat()
    {
        // Aliases share a number: CmdFailed travels as Faulted (4), the task_result status of a failed task.
        var response = new COMMANDRESPONSE { TaskId = 1, State = CommandState.CmdFailed };
        Assert.Equal(CommandState.Faulted, COMMANDRESPONSE.Parser.ParseFrom(response.ToByteArray()).State);
        Assert.Contains("CommandState_Faulted", response.ToString());
        // The console casts ConsoleCommandType to CommandType: the Windows install is the agent's InstallByDctx.
        Assert.Equal(CommandType.InstallByDctx, (CommandType)(int)ConsoleCommandType.WinInstallProduct);
    }

    [Fact]
    public void CommandParametersTravelAsJson()
    {
        var p = new WinInstallProductParameter { PackageFilePath = @"\\repo\app.msi", ProductCode = Guid.NewGuid() };
        p.BeforeScriptParameter.ScriptName = "before.ps1";
        var back = CommandParameter.Deserialize<WinInstallProductParameter>(p.Serialize());
        Assert.Equal(p.ProductCode, back.ProductCode);
        Assert.Equal("before.ps1", back.BeforeScriptParameter.ScriptName);
        Assert.False(back.Empty());
        back.Clear();
        Assert.True(back.Empty());
        Assert.True(CommandParameter.Deserialize<WinRunExeParameter>("").Empty());
    }
}
