// HandSimulator, the device stand-in, as a console program: prints the dongle's port and runs until stopped.
// Arguments: the MAC addresses of the left and the right hand (optional).
using System;
using System.Runtime.InteropServices;
using System.Threading;
using HandSimulator;

var simulator = args.Length >= 2
    ? new Simulator(new SimulatedHand(args[0], true), new SimulatedHand(args[1], false))
    : new Simulator();
Console.WriteLine("Dongle port: " + simulator.PortName);
foreach (SimulatedHand hand in simulator.Hands)
    Console.WriteLine("Hand: " + hand);
Console.WriteLine("Press Ctrl+C to stop.");

var stop = new ManualResetEventSlim();
Console.CancelKeyPress += (sender, e) =>
{
    e.Cancel = true;
    stop.Set();
};
using var terminated = PosixSignalRegistration.Create(PosixSignal.SIGTERM, context =>
{
    context.Cancel = true;
    stop.Set();
});
stop.Wait();
simulator.Dispose();
