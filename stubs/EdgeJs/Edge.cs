// Stand-in for the EdgeJs package (Edge.js: Node.js in-process), which NuGet does not serve here.
// Edge.Func runs its JavaScript on Jint with Edge's conventions: the code is the body of a function
// that returns a JS function (input, callback); the returned delegate calls it with the marshaled input
// and its Task completes when callback(error, result) is called. One engine, entered by one thread at a
// time (a lock); Node's setTimeout / setInterval / clearTimeout / clearInterval run on .NET timers under
// the same lock. As with Edge, a caller never waits for a busy engine: its call runs at once when the
// engine is free, else after the calls already waiting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Jint;
using Jint.Native;
using Jint.Native.Function;
using Jint.Native.Object;
using Jint.Runtime;
using Jint.Runtime.Interop;

namespace EdgeJs
{
    public static class Edge
    {
        private static readonly object EngineLock = new object();
        private static readonly Dictionary<int, Timer> Timers = new Dictionary<int, Timer>();
        private static readonly Queue<Action> Waiting = new Queue<Action>();
        private static bool running;
        private static Engine engine;
        private static int lastTimerId;

        public static Func<object, Task<object>> Func(string code)
        {
            lock (EngineLock)
            {
                if (engine == null)
                    engine = CreateEngine();
                JsValue function = engine.Evaluate("(function () {\n" + code + "\n})()");
                return input => CallFunction(function, input);
            }
        }

        private static Engine CreateEngine()
        {
            var created = new Engine();
            // Besides standard JavaScript, only these four timer functions are added to the
            // engine. So require and other Node globals are missing here, unlike under Edge.js,
            // where the code runs inside Node.
            created.SetValue("setTimeout", new ClrFunction(created, "setTimeout", (self, args) => StartTimer(args, false)));
            created.SetValue("setInterval", new ClrFunction(created, "setInterval", (self, args) => StartTimer(args, true)));
            created.SetValue("clearTimeout", new ClrFunction(created, "clearTimeout", (self, args) => StopTimer(args)));
            created.SetValue("clearInterval", new ClrFunction(created, "clearInterval", (self, args) => StopTimer(args)));
            return created;
        }

        private static JsValue StartTimer(JsValue[] args, bool repeat)
        {
            // Node throws a TypeError at once when the callback is not a function. Here it is not
            // checked: the failure comes only when the timer fires, in the JavaScript engine, and
            // RunWaiting writes it to the error stream.
            JsValue callback = args[0];
            int delay = args.Length > 1 && args[1].IsNumber() ? Math.Max(1, (int)args[1].AsNumber()) : 1;
            JsValue[] extra = args.Skip(2).ToArray();
            // Timer handles are plain numbers here, whereas Node returns a Timeout object with
            // ref, unref and refresh. StopTimer clears a timer only when given such a number.
            int id = ++lastTimerId;
            Timers[id] = new Timer(_ => Run(() =>
            {
                if (!Timers.ContainsKey(id))
                    return;
                if (!repeat)
                    Timers.Remove(id);
                engine.Call(callback, JsValue.Undefined, extra);
            }), null, delay, repeat ? delay : Timeout.Infinite);
            return id;
        }

        private static JsValue StopTimer(JsValue[] args)
        {
            if (args.Length > 0 && args[0].IsNumber() && Timers.Remove((int)args[0].AsNumber(), out Timer timer))
                timer.Dispose();
            return JsValue.Undefined;
        }

        private static void Run(Action call)
        {
            lock (Waiting)
            {
                Waiting.Enqueue(call);
                if (running)
                    return;
                running = true;
            }
            if (Monitor.TryEnter(EngineLock))
                RunWaiting();
            else
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Monitor.Enter(EngineLock);
                    RunWaiting();
                });
        }

        // entered holding the engine's lock, which it releases
        private static void RunWaiting()
        {
            try
            {
                while (true)
                {
                    Action next;
                    lock (Waiting)
                    {
                        if (Waiting.Count == 0)
                        {
                            running = false;
                            return;
                        }
                        next = Waiting.Dequeue();
                    }
                    try
                    {
                        next();
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine("EdgeJs: uncaught error: " + e.Message);
                    }
                }
            }
            finally
            {
                Monitor.Exit(EngineLock);
            }
        }

        private static Task<object> CallFunction(JsValue function, object input)
        {
            var done = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            Run(() =>
            {
                var callback = new ClrFunction(engine, "callback", (self, args) =>
                {
                    JsValue error = args.Length > 0 ? args[0] : JsValue.Undefined;
                    if (!error.IsNull() && !error.IsUndefined())
                        done.TrySetException(new InvalidOperationException(error.ToString()));
                    else
                        done.TrySetResult(ToClr(args.Length > 1 ? args[1] : JsValue.Undefined));
                    return JsValue.Undefined;
                });
                try
                {
                    engine.Call(function, JsValue.Undefined, new[] { ToJs(input), callback });
                }
                catch (Exception e)
                {
                    done.TrySetException(new InvalidOperationException(e.Message, e));
                }
            });
            return done.Task;
        }

        private static JsValue ToJs(object value)
        {
            switch (value)
            {
                case null:
                    return JsValue.Null;
                case string or bool or char or Enum:
                case sbyte or byte or short or ushort or int or uint or long or ulong or float or double or decimal:
                    return JsValue.FromObject(engine, value);
                case byte[] bytes:
                    return engine.Intrinsics.Uint8Array.Construct(bytes);
                case Func<object, Task<object>> function:
                    return ToJsFunction(function);
                case IDictionary<string, object> dictionary:
                    return ToJsObject(dictionary.Select(p => (p.Key, p.Value)));
                case IDictionary dictionary:
                    return ToJsObject(dictionary.Keys.Cast<object>().Select(k => (k.ToString(), dictionary[k])));
                case IEnumerable list:
                    return new JsArray(engine, list.Cast<object>().Select(ToJs).ToArray());
                default:
                    return ToJsObject(value.GetType().GetProperties()
                        .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                        .Select(p => (p.Name, p.GetValue(value))));
            }
        }

        private static JsValue ToJsObject(IEnumerable<(string Name, object Value)> properties)
        {
            ObjectInstance result = engine.Intrinsics.Object.Construct(Arguments.Empty);
            foreach (var (name, value) in properties)
                result.Set(name, ToJs(value));
            return result;
        }

        // A .NET function, seen from JS, in Edge's three forms: (payload, callback) calls back when its task
        // ends; (payload, true) returns the result of a task that has ended, rethrows its fault, and throws
        // when it has not ended; (payload) returns undefined and drops the result and any fault.
        private static JsValue ToJsFunction(Func<object, Task<object>> function)
        {
            return new ClrFunction(engine, "", (self, args) =>
            {
                Task<object> task = function(ToClr(args.Length > 0 ? args[0] : JsValue.Undefined));
                if (args.Length > 1 && args[1] is Function callback)
                {
                    if (task.IsCompleted)
                        Complete(callback, task);
                    else
                        task.ContinueWith(t => Run(() => Complete(callback, t)));
                }
                else if (args.Length > 1 && args[1].IsBoolean() && args[1].AsBoolean())
                {
                    if (!task.IsCompleted)
                        throw new JavaScriptException(engine.Intrinsics.Error, "the .NET function was called synchronously and its task has not completed");
                    if (task.IsFaulted)
                        throw new JavaScriptException(engine.Intrinsics.Error, task.Exception.GetBaseException().Message);
                    return ToJs(task.Result);
                }
                return JsValue.Undefined;
            });
        }

        private static void Complete(JsValue callback, Task<object> task)
        {
            if (task.IsFaulted)
                engine.Call(callback, JsValue.Undefined, new JsValue[] { task.Exception.GetBaseException().Message });
            else
                engine.Call(callback, JsValue.Undefined, new[] { JsValue.Null, ToJs(task.Result) });
        }

        private static object ToClr(JsValue value)
        {
            switch (value)
            {
                case var v when v.IsUndefined() || v.IsNull():
                    return null;
                case var v when v.IsBoolean():
                    return v.AsBoolean();
                case var v when v.IsNumber():
                    double number = v.AsNumber();
                    return number == Math.Floor(number) && number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : number;
                case var v when v.IsString():
                    return v.AsString();
                case JsTypedArray typed:
                    return Enumerable.Range(0, (int)typed.Length).Select(i => (byte)typed[i].AsNumber()).ToArray();
                case var v when v.IsArray():
                    return v.AsArray().Select(ToClr).ToArray();
                case var v when v.IsDate():
                    return v.AsDate().ToDateTime();
                case Function function:
                    return new Func<object, Task<object>>(input => CallFunction(function, input));
                default:
                    IDictionary<string, object> result = new ExpandoObject();
                    foreach (var property in value.AsObject().GetOwnProperties())
                        if (property.Value.Enumerable)
                            result[property.Key.ToString()] = ToClr(value.Get(property.Key));
                    return result;
            }
        }
    }
}
