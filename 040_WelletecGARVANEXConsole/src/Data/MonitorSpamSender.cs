/*
 * Runs as an actor that, on its first message, sends each settings message it was built with to a
 * dispatcher actor on the monitor host, then stops itself. The constructor stores the messages,
 * and ReceiveAsync sends them once and ends the actor.
 */
using Welletec.GARVANEX.Grpc;
using Proto;

namespace Welletec.GARVANEX.Console.Data
{
    /// <summary>
    /// Спаммер продуктов
    /// </summary>
    public class MonitorSpamSender : IActor
    {
        /// <summary>
        /// Any of these may be null and is then skipped when sending.
        /// </summary>
        private INSTALLED_PRODUCTS? products;
        private REGISTER? register;
        private SYS_SETTINGS? sys;
        private NETS_SETTINGS? net;
        private VIDEOS_SETTINGS? video;

        public MonitorSpamSender(INSTALLED_PRODUCTS _products, REGISTER? _reg = null, SYS_SETTINGS? _sys = null, NETS_SETTINGS? _net = null, VIDEOS_SETTINGS? _video = null)
        {
            products = _products;
            register = _reg;
            sys = _sys;
            net = _net;
            video = _video;
        }

        public Task ReceiveAsync(IContext context)
        {
            try
            {
                switch (context.Message)
                {
                    case Started:
                        // The target address is Program.MonitorHost plus the fixed port 7180, with
                        // a fixed actor id on that host.
                        var pid = PID.FromAddress($"{Program.MonitorHost}:7180", "$1/MonitorMessageDispatherH");
                        // The messages go out in this order: products, register, sys, net, video.
                        if (products != null)
                            context.Send(pid, products);
                        if(register!=null)
                            context.Send(pid, register);
                        if (sys != null)
                            context.Send(pid, sys);
                        if (net != null)
                            context.Send(pid, net);
                        if (video != null)
                            context.Send(pid, video);
                        break;
                }
            }
            catch (Exception e)
            {
                // A failure is only logged, and the actor still stops below.
                Common.CommonData.LogError("!Proto! MonitorInstallProductsSpamSender.ReceiveAsync.Error: " + e.Message);
            }
            // The actor stops after any message it gets, the first being Started, so it makes
            // exactly one pass of sends.
            context.Stop(context.Self);
            return Task.CompletedTask;
        }
    }
}
