/*
 * The hand's shared library: the configuration, grips, games and diagnostics of a hand, spoken to over the
 * BlueGiga dongle's transparent link (libInit.BLEModule) and reported back through libInit.EventHandler.
 *
 * HAND PROTOCOL
 * To the hand:   '#', type, parameter, length, payload..., checksum, 0x0A
 * From the hand: '@', type, channel, length, payload..., checksum            (at most 255 bytes)
 * length counts the whole packet up to and with the checksum; the checksum is the low byte of the sum of
 * every byte before it. '@R' and '@l' packets are the dongle's; LibBleHandler consumes them. One request is
 * outstanding at a time; its reply has the same type and channel (the request's parameter).
 *
 *   request                          reply
 *   #C block                         @C block  32 bytes of the configuration image from block * 32
 *   #W block  bytes                  @W block                 (the bytes written at block * 32)
 *   #I index                         @I index  ASCII text     (information string, INFORMATION below)
 *   #Z 0                             @Z 0                     (power cycle counter set to 0)
 *   #P 1|0                           @P 1|0                   (live data on | off)
 *   #K 0                             @K 0  button index       (current button 1|2 and slot 1..5)
 *   #V 0  grip                       @V 0                     (preview a grip; the hand reports @G)
 *   #V 1  button index grip          @V 1                     (preview a button's slot; @G and @K follow)
 *   #V 2  position                   @V 2                     (move the edited grip to 0..255)
 *   #D 0                             @D 0  result  ASCII text (motor test: result 0 passed, 1 failed;
 *                                                              the text lists its findings, one a line)
 *   #H kind  [duration lo, hi, force] @H kind                 (haptic: 0 escape slip, 1 overpower,
 *                                                              2 pull, 3 push)
 *   #M index                         @M index                 (move the mirror to a slot)
 *   #L 0                             @L 0                     (keep alive)
 *   #X 0                             @X 0                     (all motors and the network stop)
 *   #R cpu + 10                      @R cpu + 10              (the CPU restarts into its bootloader)
 *
 * Sent by the hand by itself:
 *   @S 0  open close     a sample of the two sensors, 0..255, every 100 ms while live data is on
 *   @B 0  level          the battery level in %, when live data starts and every second while it is on
 *   @G 0  grip           the current grip, when it changes (a previewed grip becomes the current one)
 *   @K 0  button index   the current button and slot, when they change
 *   @A 0  1|0            an alarm is raised | has ended
 *
 * CONFIGURATION IMAGE (CONFIGURATION_SIZE bytes, read and written in blocks of 32)
 *   SETTINGS.length x 2 bytes   each setting as a signed 16 bit number, low byte first, in SETTINGS order
 *   10 bytes                    the grips of button 1 slots 1..5, then of button 2 slots 1..5 (0: none)
 *   5 x 48 bytes                custom grips 19..23: CUSTOM_POSITIONS (1 byte each), CUSTOM_FLAGS
 *                               (1 byte each, 0|1), the name in 16 bytes of UTF-8, zero padded
 */

var BLOCK_SIZE = 32;
var REPLY_TIMEOUT = 2000;
var ERROR_NO_RESPONSE = 2;
var ERROR_BAD_BACKUP = 3;
var TRIGGER_LEVEL = 191;

// name (the C# getter and setter less get/set), factory value (a boolean makes a flag), scale
var SETTINGS = [
    ['DualSensorMode', 0], ['SwapChannelAB', false], ['ChannelAFSR', false], ['ChannelBFSR', false],
    ['OpenProportionalDigitalControl', false], ['CloseProportionalDigitalControl', false],
    ['SensorSelect6', 0], ['SensorSelect7', 0], ['SensorSelect8', 0],
    ['CloseNoiseThreshold', 40], ['OpenNoiseThreshold', 40], ['CloseSaturationThreshold', 200],
    ['OpenSaturationThreshold', 200], ['CloseGain', 0], ['OpenGain', 0], ['CloseSmoothing', 1, 2],
    ['OpenSmoothing', 1, 2], ['BatteryExhaustedThreshold', 10], ['GlobalOpenMaxSpeed', 255],
    ['GlobalOpenStallCurrent', 500], ['GlobalOpenMinSpeed', 50], ['GlobalCloseMaxSpeed', 255],
    ['GlobalCloseStallCurrent', 500], ['GlobalCloseMinSpeed', 50], ['IdleGripReturnEnabled', false],
    ['GlobalGripFlags2', 0], ['GlobalGripFlags3', 0], ['GlobalAntiSlipEnabled', false],
    ['IgnoreBatteryLevel', false], ['IgnoreAllEMGSignals', false], ['EnableEEPROMCounters', true],
    ['GlobalAntiSlipTriggerOnLongCloseEnabled', false], ['GlobalEcoMode', false], ['GlobalEMGTrigger', false],
    ['GlobalGripFlags8', 0], ['GlobalIdleReturnGrip', 0], ['GlobalIdleReturnTimer', 10],
    ['CPUTemperatureThreshold', 70], ['CPUHumidityThreshold', 80], ['BatteryWarningThreshold', 20],
    ['SoftPincerOverrideForce', 0], ['FutureSpeakerVolume', 0], ['SensorCount', 2], ['OneSensorMode', 0],
    ['OneSensorRegripTimer', 50], ['OneSensorAutoRevert', 0], ['FineControlFlag1', false],
    ['FineControlFlag2', false], ['FineControlFlag3', false], ['FineControlFlag4', false],
    ['FineControlFlag5', false], ['FineControlFlag6', false], ['FineControlFlag7', false],
    ['FineControlFlag8', false], ['HoldOpenPeriod', 300], ['DoublePulsePeriod', 500],
    ['LongCoContraction', 1000], ['LongHoldOpen', 1000], ['CoContractionPeriod', 200],
    ['AntiSlipDeadZone', 10], ['AntiSlipPulsePeriod', 100], ['AntiSlipPulseCurrent', 100],
    ['MouseSensorForLeftClick1', 0], ['MouseSensorForLeftClick2', 0], ['MouseSensorForLeftClick3', 0],
    ['MouseSensorForLeftClick4', 0], ['MouseSensorForLeftClick5', 0], ['MouseSensorForLeftClick6', 0],
    ['MouseSensorForLeftClick7', 0], ['MouseSensorForLeftClick8', 0], ['MouseClickForce', 128],
    ['MouseDigitPosition', 128], ['PatternChangeSpeed', 128], ['PatternChangeForce', 128],
    ['OpenDampen', 0], ['CloseDampen', 0], ['GripSpeed', 255], ['GripForce', 255]
];

var STANDARD_GRIPS = 18;
var FIRST_CUSTOM_GRIP = 19;
var CUSTOM_GRIPS = 5;
var CUSTOM_POSITIONS = [
    'indexOpenPosition', 'indexClosedPosition', 'middleOpenPosition', 'middleClosedPosition',
    'ringOpenPosition', 'ringClosedPosition', 'pinkyOpenPosition', 'pinkyClosedPosition',
    'thumbOpenPosition', 'thumbClosedPosition', 'thumbLateralRotation', 'thumbOppositionRotation'
];
var CUSTOM_FLAGS = ['antiSlipEnabled', 'autoOpenEnabled'];
['index', 'middle', 'ring', 'pinky', 'thumb', 'thumbLat'].forEach(function (digit) {
    CUSTOM_FLAGS.push(digit + 'FineControl', digit + 'MustHoldToClose', digit + 'CloseOnlyOverride');
});
var NAME_SIZE = 16;
var CUSTOM_GRIP_SIZE = CUSTOM_POSITIONS.length + CUSTOM_FLAGS.length + NAME_SIZE;
var BUTTONS_OFFSET = SETTINGS.length * 2;
var CUSTOM_GRIPS_OFFSET = BUTTONS_OFFSET + 10;
var CONFIGURATION_SIZE = CUSTOM_GRIPS_OFFSET + CUSTOM_GRIPS * CUSTOM_GRIP_SIZE;

var INFORMATION = [
    'FirmwareVersion', 'HardwareVersion', 'ProductID', 'SerialCode', 'MotorController1Version',
    'MotorController2Version', 'MotorController3Version', 'MotorController4Version', 'UpgradeStatus', 'UpTime',
    'CPUTemperature', 'CPUHumidity', 'AlarmLog1', 'AlarmLog2', 'AlarmLog3', 'AlarmLog4', 'AlarmLog5',
    'AlarmLog6', 'StoredConfigValid', 'IndexCloseCounter', 'MiddleCloseCounter', 'RingCloseCounter',
    'PinkyCloseCounter', 'ThumbCloseCounter', 'ThumbToRotationCounter', 'WristRotationCounter',
    'WristFlexionCounter', 'PowerCycleCounter'
];
var STORED_CONFIG_VALID = INFORMATION.indexOf('StoredConfigValid');

// two gates: the sensor rises within the start gate and falls within the end gate, `hold` ms later;
// one gate: two pulses (Double Pulse) or both sensors at once (Co-contraction) within the gate
var GAMES = [
    { id: 0, name: 'Hold', allowOpen: true, allowClose: true, allowBoth: false, hold: 1500 },
    { id: 1, name: 'Long Hold', allowOpen: true, allowClose: true, allowBoth: false, hold: 3000 },
    { id: 2, name: 'Double Pulse', allowOpen: true, allowClose: true, allowBoth: false, gate: 1500, pulses: 2 },
    { id: 3, name: 'Co-contraction', allowOpen: false, allowClose: false, allowBoth: true, gate: 1500, pulses: 1 },
    { id: 4, name: 'Long Co-contraction', allowOpen: false, allowClose: false, allowBoth: true, hold: 3000 }
];
var GAME_CHECKPOINTS = 3;
var GAME_LEAD_TIME = 2000;
var GATE_HALF_WIDTH = 500;
var SCORES_STORE = { storeName: 'games', fileName: 'scores.json' };

function utf8Encode(text) {
    var raw = unescape(encodeURIComponent(text));
    var bytes = new Uint8Array(raw.length);
    for (var i = 0; i < raw.length; i++)
        bytes[i] = raw.charCodeAt(i);
    return bytes;
}

function utf8Decode(bytes) {
    var raw = '';
    for (var i = 0; i < bytes.length; i++)
        raw += String.fromCharCode(bytes[i]);
    return decodeURIComponent(escape(raw));
}

function packet(type, parameter, payload) {
    var length = payload.length + 5;
    var bytes = new Uint8Array(length + 1);
    bytes[0] = 0x23;
    bytes[1] = type.charCodeAt(0);
    bytes[2] = parameter;
    bytes[3] = length;
    bytes.set(payload, 4);
    var sum = 0;
    for (var i = 0; i < length - 1; i++)
        sum += bytes[i];
    bytes[length - 1] = sum & 0xFF;
    bytes[length] = 0x0A;
    return bytes;
}

function createLibrary(events, ble, files) {
    var image = defaultImage();
    var connected = false;
    var connecting = false;
    var autoSave = true;
    var dirty = false;
    var editingGripId = 0;
    var queue = [];
    var pending = null;
    var game = null;

    function emit(name, value) {
        events[name](value === undefined ? null : value);
    }

    // ---- the configuration image ----------------------------------------------------------------------

    function defaultImage() {
        var bytes = new Uint8Array(CONFIGURATION_SIZE);
        SETTINGS.forEach(function (setting, index) {
            writeWord(bytes, index * 2, Math.round(Number(setting[1]) * (setting[2] || 1)));
        });
        [1, 2, 3, 4, 5, 6, 7, 8, 9, 10].forEach(function (grip, slot) {
            bytes[BUTTONS_OFFSET + slot] = grip;
        });
        for (var grip = 0; grip < CUSTOM_GRIPS; grip++) {
            var offset = CUSTOM_GRIPS_OFFSET + grip * CUSTOM_GRIP_SIZE;
            CUSTOM_POSITIONS.forEach(function (field, index) {
                bytes[offset + index] = field.indexOf('Closed') > 0 || field === 'thumbOppositionRotation' ? 200 : 0;
            });
        }
        return bytes;
    }

    function readWord(bytes, offset) {
        var value = bytes[offset] | (bytes[offset + 1] << 8);
        return value > 0x7FFF ? value - 0x10000 : value;
    }

    function writeWord(bytes, offset, value) {
        value = Math.max(-0x8000, Math.min(0x7FFF, value));
        bytes[offset] = value & 0xFF;
        bytes[offset + 1] = (value >> 8) & 0xFF;
    }

    function settingValue(index) {
        var setting = SETTINGS[index];
        var raw = readWord(image, index * 2);
        return typeof setting[1] === 'boolean' ? raw !== 0 : raw / (setting[2] || 1);
    }

    function setSetting(index, value) {
        var setting = SETTINGS[index];
        writeWord(image, index * 2, typeof setting[1] === 'boolean' ? (value ? 1 : 0) : Math.round(Number(value) * (setting[2] || 1)));
        return index * 2;
    }

    function customGripOffset(gripId) {
        return CUSTOM_GRIPS_OFFSET + (gripId - FIRST_CUSTOM_GRIP) * CUSTOM_GRIP_SIZE;
    }

    function isCustomGrip(gripId) {
        return gripId >= FIRST_CUSTOM_GRIP && gripId < FIRST_CUSTOM_GRIP + CUSTOM_GRIPS;
    }

    function customGripName(gripId) {
        var offset = customGripOffset(gripId) + CUSTOM_POSITIONS.length + CUSTOM_FLAGS.length;
        var bytes = image.slice(offset, offset + NAME_SIZE);
        var end = bytes.indexOf(0);
        return utf8Decode(end < 0 ? bytes : bytes.slice(0, end));
    }

    function setCustomGripName(gripId, name) {
        var bytes = utf8Encode(String(name || ''));
        var length = Math.min(bytes.length, NAME_SIZE);
        while (length > 0 && (bytes[length] & 0xC0) === 0x80)
            length--;
        var offset = customGripOffset(gripId) + CUSTOM_POSITIONS.length + CUSTOM_FLAGS.length;
        image.fill(0, offset, offset + NAME_SIZE);
        image.set(bytes.slice(0, length), offset);
        return offset;
    }

    function customGrip(gripId) {
        var offset = customGripOffset(gripId);
        var grip = { id: gripId, isCustom: true, customName: customGripName(gripId) };
        CUSTOM_POSITIONS.forEach(function (field, index) {
            grip[field] = image[offset + index];
        });
        CUSTOM_FLAGS.forEach(function (field, index) {
            grip[field] = image[offset + CUSTOM_POSITIONS.length + index] !== 0;
        });
        return grip;
    }

    function setCustomField(gripId, field, value) {
        var offset = customGripOffset(gripId);
        var index = CUSTOM_POSITIONS.indexOf(field);
        if (index >= 0) {
            image[offset + index] = Math.max(0, Math.min(255, Math.round(Number(value))));
            return offset + index;
        }
        index = CUSTOM_POSITIONS.length + CUSTOM_FLAGS.indexOf(field);
        image[offset + index] = value ? 1 : 0;
        return offset + index;
    }

    function buttonGrips(button) {
        return Array.prototype.slice.call(image.slice(BUTTONS_OFFSET + (button - 1) * 5, BUTTONS_OFFSET + button * 5));
    }

    // ---- requests to the hand -------------------------------------------------------------------------

    function request(type, parameter, payload, done) {
        queue.push({ type: type, parameter: parameter, payload: payload || [], done: done || function () { } });
        sendNext();
    }

    function sendNext() {
        if (pending || queue.length === 0)
            return;
        if (queue[0].run)
            return queue.shift().run();
        pending = queue.shift();
        var sent = pending;
        sent.timer = setTimeout(function () {
            if (pending !== sent)
                return;
            pending = null;
            emit('Error', { errorCode: ERROR_NO_RESPONSE });
            sent.done('no reply to #' + sent.type);
            sendNext();
        }, REPLY_TIMEOUT);
        if (!connected || !ble.Write(packet(sent.type, sent.parameter, sent.payload), true))
            finishPending('not connected to a hand');
    }

    function finishPending(error, payload) {
        var done = pending;
        clearTimeout(done.timer);
        pending = null;
        done.done(error, payload);
        sendNext();
    }

    function failAll(error) {
        var waiting = queue;
        queue = [];
        if (pending)
            finishPending(error);
        waiting.forEach(function (queued) { queued.done(error); });
    }

    // queued together, so that a disconnect asked for meanwhile waits for all of them
    function requestAll(requests, done) {
        var left = requests.length;
        var failed = null;
        requests.forEach(function (queued) {
            request(queued.type, queued.parameter, queued.payload, function (error, payload) {
                if (!error && queued.received)
                    queued.received(payload);
                failed = failed || error;
                if (--left === 0)
                    done(failed);
            });
        });
    }

    function blocks(from, to) {
        var numbers = [];
        for (var block = Math.floor(from / BLOCK_SIZE); block * BLOCK_SIZE < to; block++)
            numbers.push(block);
        return numbers;
    }

    function readConfiguration(done) {
        requestAll(blocks(0, CONFIGURATION_SIZE).map(function (block) {
            return {
                type: 'C', parameter: block, received: function (data) {
                    image.set(data.slice(0, Math.min(BLOCK_SIZE, CONFIGURATION_SIZE - block * BLOCK_SIZE)), block * BLOCK_SIZE);
                }
            };
        }), done);
    }

    function writeConfiguration(from, to, done) {
        emit('WritingStarted');
        requestAll(blocks(from, to).map(function (block) {
            return { type: 'W', parameter: block, payload: image.slice(block * BLOCK_SIZE, Math.min((block + 1) * BLOCK_SIZE, CONFIGURATION_SIZE)) };
        }), function (error) {
            if (!error) {
                dirty = false;
                emit('ConfigInSync');
            }
            done(error);
        });
    }

    // every change of the image ends here: written at once with auto-save, else out of sync
    function changed(from, to, done) {
        done = done || function () { };
        if (!connected)
            return done(null);
        if (autoSave)
            return writeConfiguration(from, to, done);
        dirty = true;
        emit('ConfigOutOfSync');
        done(null);
    }

    // ---- what the hand sends ----------------------------------------------------------------------------

    function dataReceived(bytes) {
        var type = String.fromCharCode(bytes[1]);
        var channel = bytes[2];
        var payload = bytes.slice(4, bytes[3] - 1);
        if (pending && pending.type === type && pending.parameter === channel)
            return finishPending(null, payload);
        switch (type) {
            case 'S':
                var sample = { openSensorInput: payload[0], closeSensorInput: payload[1] };
                emit('SensorData', sample);
                if (game)
                    playGame(sample);
                break;
            case 'B':
                emit('BatteryLevelChanged', payload[0]);
                break;
            case 'G':
                emit('CurrentGripDidChange', payload[0]);
                break;
            case 'K':
                emit('CurrentButtonIndexDidChange', { button: payload[0], index: payload[1] });
                break;
            case 'A':
                emit(payload[0] ? 'AlarmTriggered' : 'AlarmStopped');
                break;
        }
    }

    function deviceConnected() {
        connected = true;
        connecting = false;
        emit('ReadingStarted');
        readConfiguration(function (error) {
            if (error)
                return;
            emit('ConnectedToHand');
            emit('ConfigInSync');
            request('P', 1, [], function (error) {
                if (!error)
                    emit('PollingStarted');
            });
        });
    }

    // after the requests already queued, so that the changes made are written first
    function disconnect(done) {
        queue.push({
            run: function () {
                var wasConnected = connected || connecting;
                connected = connecting = false;
                stopGame();
                failAll('disconnected from the hand');
                ble.Disconnect(null, function () {
                    if (wasConnected)
                        emit('DeviceDisconnected', 0);
                    done(null, true);
                });
            }
        });
        sendNext();
    }

    // ---- games --------------------------------------------------------------------------------------------

    function loadScores(done) {
        files.ReadFile(SCORES_STORE, function (error, result) {
            var scores = {};
            try {
                scores = result && result.data ? JSON.parse(result.data) : {};
            } catch (e) {
                emit('warn', 'game scores unreadable: ' + e);
            }
            done(scores);
        });
    }

    function gameScores(scores, game) {
        var none = { bestScore: 0, maxScore: GAME_CHECKPOINTS, lastPlayed: 0 };
        var saved = scores[game.id] || {};
        return { open: saved.open || none, close: saved.close || none };
    }

    function startGame(options) {
        var definition = GAMES[options.gameId];
        var now = Date.now();
        var checkpoints = [];
        var interval = (definition.hold || definition.gate) + 2500;
        for (var i = 0; i < GAME_CHECKPOINTS; i++) {
            var start = now + GAME_LEAD_TIME + i * interval;
            var checkpoint = { status: 'INCOMPLETE' };
            if (definition.hold) {
                checkpoint.startTime = start;
                checkpoint.endTime = start + definition.hold;
                checkpoint.minStartGateTime = start - GATE_HALF_WIDTH;
                checkpoint.maxStartGateTime = start + GATE_HALF_WIDTH;
                checkpoint.minEndGateTime = checkpoint.endTime - GATE_HALF_WIDTH;
                checkpoint.maxEndGateTime = checkpoint.endTime + GATE_HALF_WIDTH;
            } else {
                checkpoint.startGateTime = start;
                checkpoint.endGateTime = start + definition.gate;
            }
            checkpoints.push(checkpoint);
        }
        game = {
            definition: definition,
            options: { id: definition.id, sensor: options.sensor },
            checkpoints: checkpoints,
            pulses: [],
            active: false,
            risenAt: 0,
            rises: 0
        };
        emit('GameStarted', { options: game.options });
    }

    function isActive(sample) {
        var open = sample.openSensorInput >= TRIGGER_LEVEL;
        var close = sample.closeSensorInput >= TRIGGER_LEVEL;
        if (game.options.sensor === 'OPEN')
            return open;
        if (game.options.sensor === 'CLOSE')
            return close;
        return open && close;
    }

    // judges the checkpoints from each sample of the hand's sensors
    function playGame(sample) {
        var now = Date.now();
        var active = isActive(sample);
        var rose = active && !game.active;
        var fell = !active && game.active;
        game.active = active;
        if (rose)
            game.risenAt = now;
        game.pulses.push({ timestamp: now, openDisplay: sample.openSensorInput, closeDisplay: sample.closeSensorInput });
        while (game.pulses.length > 0 && game.pulses[0].timestamp < now - 10000)
            game.pulses.shift();

        game.checkpoints.forEach(function (checkpoint) {
            if (checkpoint.status !== 'INCOMPLETE')
                return;
            if (game.definition.hold) {
                if (fell && game.risenAt >= checkpoint.minStartGateTime && game.risenAt <= checkpoint.maxStartGateTime
                    && now >= checkpoint.minEndGateTime && now <= checkpoint.maxEndGateTime)
                    checkpoint.status = 'SUCCEEDED';
                else if (now > checkpoint.maxEndGateTime)
                    checkpoint.status = 'FAILED';
            } else {
                if (now >= checkpoint.startGateTime && now <= checkpoint.endGateTime) {
                    checkpoint.rises = (checkpoint.rises || 0) + (rose ? 1 : 0);
                    if (checkpoint.rises >= game.definition.pulses)
                        checkpoint.status = 'SUCCEEDED';
                } else if (now > checkpoint.endGateTime) {
                    checkpoint.status = 'FAILED';
                }
            }
        });

        emit('GameData', { options: game.options, checkpoints: game.checkpoints, pulses: game.pulses });
        if (game.checkpoints.every(function (checkpoint) { return checkpoint.status !== 'INCOMPLETE'; }))
            endGame(true);
    }

    function endGame(completed) {
        var ended = game;
        game = null;
        var score = ended.checkpoints.filter(function (checkpoint) { return checkpoint.status === 'SUCCEEDED'; }).length;
        emit('GameEnd', { options: ended.options, checkpoints: ended.checkpoints, score: score, maxScore: GAME_CHECKPOINTS });
        if (!completed)
            return;
        loadScores(function (scores) {
            var saved = gameScores(scores, ended.definition);
            var sides = ended.options.sensor === 'CLOSE' ? ['close'] : ended.options.sensor === 'OPEN' ? ['open'] : ['open', 'close'];
            sides.forEach(function (side) {
                saved[side] = {
                    bestScore: Math.max(saved[side].bestScore, score),
                    maxScore: GAME_CHECKPOINTS,
                    lastPlayed: Date.now()
                };
            });
            scores[ended.definition.id] = saved;
            files.WriteFile({ storeName: SCORES_STORE.storeName, fileName: SCORES_STORE.fileName, data: utf8Encode(JSON.stringify(scores)) });
        });
    }

    function stopGame() {
        if (game)
            endGame(false);
    }

    // ---- diagnostics -------------------------------------------------------------------------------------

    function beginDiagnostics() {
        var configuration = { title: 'Configuration Test', status: 'Running', information: [] };
        var motors = { title: 'Motor Test', status: 'Running', information: [] };
        var report = function () { return { summary: [configuration, motors] }; };
        emit('DiagnosticsStarted', report());
        request('I', STORED_CONFIG_VALID, [], function (error, text) {
            var valid = !error && utf8Decode(text) === '1';
            configuration.status = valid ? 'Succeeded' : 'Failed';
            if (!valid)
                configuration.information = [error ? 'No reply from the hand' : 'The stored configuration is not valid'];
            emit('DiagnosticsUpdated', report());
            request('D', 0, [], function (error, result) {
                motors.status = !error && result[0] === 0 ? 'Succeeded' : 'Failed';
                motors.information = error ? ['No reply from the hand'] : utf8Decode(result.slice(1)).split('\n').filter(Boolean);
                emit('DiagnosticsEnded', report());
            });
        });
    }

    // ---- backup -------------------------------------------------------------------------------------------

    function exportConfiguration() {
        var settings = {};
        SETTINGS.forEach(function (setting, index) {
            settings[setting[0]] = settingValue(index);
        });
        var grips = [null];
        for (var id = 1; id <= STANDARD_GRIPS + CUSTOM_GRIPS; id++)
            grips.push(isCustomGrip(id) ? customGrip(id) : { id: id, isCustom: false });
        return utf8Encode(JSON.stringify({ settings: settings, buttons: [buttonGrips(1), buttonGrips(2)], grips: grips }));
    }

    function importConfiguration(data) {
        var backup = JSON.parse(typeof data === 'string' ? data : utf8Decode(data));
        SETTINGS.forEach(function (setting, index) {
            if (backup.settings && backup.settings[setting[0]] !== undefined)
                setSetting(index, backup.settings[setting[0]]);
        });
        (backup.buttons || []).forEach(function (grips, button) {
            grips.forEach(function (grip, slot) {
                image[BUTTONS_OFFSET + button * 5 + slot] = grip;
            });
        });
        (backup.grips || []).forEach(function (grip, id) {
            if (!grip || !isCustomGrip(id))
                return;
            CUSTOM_POSITIONS.concat(CUSTOM_FLAGS).forEach(function (field) {
                if (grip[field] !== undefined)
                    setCustomField(id, field, grip[field]);
            });
            setCustomGripName(id, grip.customName);
        });
    }

    // ---- the library's members, as the connector calls them ------------------------------------------------

    var lib = {
        // LibBleHandler raises DEVICE_CONNECTED before it marks the link connected: the reading waits a turn
        EmitEvent: function (event, callback) {
            if (event.eventName === 'DEVICE_CONNECTED')
                setTimeout(deviceConnected, 1);
            callback(null, true);
        },
        DataReceived: function (bytes, callback) {
            dataReceived(bytes);
            callback(null, true);
        },
        ConnectToHand: function (macAddress, callback) {
            connecting = true;
            emit('ConnectingToHand');
            ble.StartScan(macAddress);
            callback(null, true);
        },
        DisconnectFromHand: function (payload, callback) {
            disconnect(callback);
        },
        KeepAlive: function (payload, callback) {
            request('L', 0, [], callback);
        },
        AllMotorsAndNetworkStop: function (payload, callback) {
            request('X', 0, [], callback);
        },
        LoadFromHand: function (payload, callback) {
            if (!connected)
                return callback(null, false);
            emit('ReadingStarted');
            readConfiguration(function (error) {
                if (!error) {
                    dirty = false;
                    emit('ConfigInSync');
                }
                callback(null, !error);
            });
        },
        WriteToHand: function (payload, callback) {
            if (!connected)
                return callback(null, false);
            writeConfiguration(0, CONFIGURATION_SIZE, function (error) {
                callback(null, !error);
            });
        },
        IsAutoSaveEnabled: function (payload, callback) {
            callback(null, autoSave);
        },
        SetAutoSaveEnabled: function (enabled, callback) {
            autoSave = !!enabled;
            emit(autoSave ? 'AutoSaveEnabled' : 'AutoSaveDisabled');
            if (autoSave && dirty && connected)
                return writeConfiguration(0, CONFIGURATION_SIZE, function () { callback(null, true); });
            callback(null, true);
        },
        GetAllGrips: function (payload, callback) {
            var grips = [null];
            for (var id = 1; id <= STANDARD_GRIPS + CUSTOM_GRIPS; id++)
                grips.push({ isCustom: isCustomGrip(id), customName: isCustomGrip(id) ? customGripName(id) : '' });
            callback(null, grips);
        },
        GetGripsForButton: function (payload, callback) {
            if (payload.buttonPosition !== 1 && payload.buttonPosition !== 2)
                return callback('no button ' + payload.buttonPosition);
            callback(null, buttonGrips(payload.buttonPosition));
        },
        AssignGripToButton: function (payload, callback) {
            var offset = BUTTONS_OFFSET + (payload.buttonIndex - 1) * 5 + (payload.slotIndex - 1);
            image[offset] = payload.gripId;
            changed(offset, offset + 1, callback);
        },
        GetCurrentButtonIndex: function (payload, callback) {
            request('K', 0, [], function (error, data) {
                callback(error, error ? null : { button: data[0], index: data[1] });
            });
        },
        SendGripPreviewWithGripId: function (payload, callback) {
            request('V', 0, [payload.gripId], callback);
        },
        SendGripPreviewWithButtonAndPosition: function (payload, callback) {
            request('V', 1, [payload.button, payload.position, buttonGrips(payload.button)[payload.position - 1] || 0], callback);
        },
        SendGripPreviewWithPosition: function (payload, callback) {
            request('V', 2, [payload.position], callback);
        },
        beginCustomGripEdit: function (gripId, callback) {
            editingGripId = gripId;
            callback(null, isCustomGrip(gripId));
        },
        getCustomGripWithId: function (gripId, callback) {
            callback(null, isCustomGrip(gripId) ? customGrip(gripId) : null);
        },
        setCustomGripName: function (name, callback) {
            if (!isCustomGrip(editingGripId))
                return callback('no custom grip is being edited');
            var offset = setCustomGripName(editingGripId, name);
            changed(offset, offset + NAME_SIZE, callback);
        },
        resetPowerCycleCounter: function (payload, callback) {
            request('Z', 0, [], callback);
        },
        ExportConfiguration: function (payload, callback) {
            callback(null, exportConfiguration());
        },
        ImportConfiguration: function (data, callback) {
            try {
                importConfiguration(data);
            } catch (e) {
                emit('Error', { errorCode: ERROR_BAD_BACKUP });
                return callback('backup unreadable: ' + e);
            }
            changed(0, CONFIGURATION_SIZE, callback);
        },
        ResetConfiguration: function (payload, callback) {
            image = defaultImage();
            changed(0, CONFIGURATION_SIZE, callback);
        },
        GetAllGames: function (payload, callback) {
            loadScores(function (scores) {
                callback(null, GAMES.map(function (game) {
                    return {
                        id: game.id, name: game.name, allowOpen: game.allowOpen, allowClose: game.allowClose,
                        allowBoth: game.allowBoth, scores: gameScores(scores, game)
                    };
                }));
            });
        },
        StartGame: function (options, callback) {
            if (!GAMES[options.gameId])
                return callback('no game ' + options.gameId);
            stopGame();
            startGame(options);
            callback(null, true);
        },
        StopGame: function (payload, callback) {
            stopGame();
            callback(null, true);
        },
        BeginDiagnostics: function (payload, callback) {
            beginDiagnostics();
            callback(null, true);
        },
        TriggerHapticFeedbackEscapeSlip: function (payload, callback) {
            request('H', 0, [], callback);
        },
        TriggerHapticFeedbackOverpower: function (payload, callback) {
            request('H', 1, [], callback);
        },
        TriggerHapticFeedbackPull: function (payload, callback) {
            request('H', 2, [payload.duration & 0xFF, (payload.duration >> 8) & 0xFF, payload.force], callback);
        },
        TriggerHapticFeedbackPush: function (payload, callback) {
            request('H', 3, [payload.duration & 0xFF, (payload.duration >> 8) & 0xFF, payload.force], callback);
        },
        MoveMirrorTo: function (index, callback) {
            request('M', index, [], callback);
        }
    };

    SETTINGS.forEach(function (setting, index) {
        lib['get' + setting[0]] = function (payload, callback) {
            callback(null, settingValue(index));
        };
        lib['set' + setting[0]] = function (value, callback) {
            var offset = setSetting(index, value);
            changed(offset, offset + 2, callback);
        };
    });

    CUSTOM_POSITIONS.concat(CUSTOM_FLAGS).forEach(function (field) {
        lib['setCustom' + field.charAt(0).toUpperCase() + field.slice(1)] = function (value, callback) {
            if (!isCustomGrip(editingGripId))
                return callback('no custom grip is being edited');
            var offset = setCustomField(editingGripId, field, value);
            changed(offset, offset + 1, callback);
        };
    });

    INFORMATION.forEach(function (name, index) {
        lib['get' + name] = function (payload, callback) {
            request('I', index, [], function (error, text) {
                callback(error, error ? null : utf8Decode(text));
            });
        };
    });

    return lib;
}
