'use strict';
// Stand-in for the game's server (see ../../README.md and the design notes): the HTTP API under
// GameConfig.BaseURL + "/api/" that src/LCAPICallRequestConverter.cs and friends call, the analytics
// and pixel log posts (PLLogAnalyticsDetails), the content packs that the version check offers, and
// the Socket.IO room events of src/LCGameSocket.cs (same port, path /socket.io/). Everything it is
// sent is kept in memory for as long as it runs; questions, levels and lessons come from ./data.
// It sells nothing and activates nothing: programs are only granted through the test-only
// POST /test/account/programs, and every activation code is refused.
// Start: npm ci --prefix stubs/game-server && node stubs/game-server/server.js  (PORT, default 8080)

const http = require('http');
const fs = require('fs');
const path = require('path');
const crypto = require('crypto');
const zlib = require('zlib');
const querystring = require('querystring');
const { Server } = require('socket.io');

const HOST = '127.0.0.1';
const PORT = Number(process.env.PORT) || 8080;
const DATA = path.join(__dirname, 'data');
// Levels and question maps are the ones the game bundles (src/StreamingAssets/LevelDetails).
const LEVELS = path.join(__dirname, '..', '..', 'src', 'StreamingAssets', 'LevelDetails');
const readJSON = (rel, dir = DATA) => JSON.parse(fs.readFileSync(path.join(dir, rel), 'utf8'));

// errors.code values as AccountManager.CheckError maps them; anything else is a general error.
const ERR = {
    TOKEN_EXPIRED: 401, TOKEN_INVALID: 403,
    CODE_USED: 10001, CODE_INVALID: 10002,
    WRONG_LOGIN: 21001, EMAIL_USED: 20002, USERNAME_USED: 20003,
    USERNAME_SPACE_SPECIAL: 20004, USERNAME_START_NUM_SPECIAL: 20006,
    BAD_REQUEST: 40000, NOT_AVAILABLE: 40100, NOT_FOUND: 40400,
};

// ---------------------------------------------------------------- data folder
// Each program's own levels (LCLevelManager's levelstage_<program>.json), by the product that the game's level and
// progress calls send (GameConfig.GetRuntimeGameModeStringForAPI); any other product (mers, none) has the Full Version's.
const programLevels = Object.fromEntries(Object.entries({ lc: 'full_version', 'lc-explorer-program': 'explorer',
    'lc-hour-of-code': 'hour_of_code', 'lc-learning-kit': 'learning_kit', 'coding-party-2019': 'coding_party_2019' })
    .map(([product, program]) => [product, readJSON(`levelstage_${program}.json`, LEVELS).levels]));
const levelsOf = (ctx) => programLevels[ctx.body.product] || programLevels.lc;
const contentData = readJSON('content.json');
const lessonData = readJSON('lessons.json');
const questionMaps = {};
for (const f of fs.readdirSync(LEVELS)) {
    if (f.startsWith('question_')) questionMaps[path.basename(f, '.json').slice(9)] = readJSON(f, LEVELS);
}
Object.assign(questionMaps, readJSON('collaboration.json')); // the shared-screen classroom game's maps, by uuid
const allQuestions = () => programLevels.lc.flatMap(l => l.stages.flatMap(s => s.questions.map(q => ({ level: l, stage: s, q }))));

// ---------------------------------------------------------------- content packs (zip, built from data)
const CRC_TABLE = Array.from({ length: 256 }, (_, n) => {
    let c = n;
    for (let k = 0; k < 8; k++) c = c & 1 ? 0xEDB88320 ^ (c >>> 1) : c >>> 1;
    return c >>> 0;
});
function crc32(buf) {
    let c = 0xFFFFFFFF;
    for (const b of buf) c = CRC_TABLE[(c ^ b) & 0xFF] ^ (c >>> 8);
    return (c ^ 0xFFFFFFFF) >>> 0;
}
// A plain deflate zip with a fixed date, so the same data gives the same bytes and checksum.
function makeZip(entries) {
    const locals = [], centrals = [];
    let offset = 0;
    for (const { name, data } of entries) {
        const nameBuf = Buffer.from(name, 'utf8');
        const packed = zlib.deflateRawSync(data);
        const crc = crc32(data);
        const head = Buffer.alloc(30);
        head.writeUInt32LE(0x04034b50, 0); head.writeUInt16LE(20, 4); head.writeUInt16LE(0x0800, 6);
        head.writeUInt16LE(8, 8); head.writeUInt16LE(0, 10); head.writeUInt16LE(0x21, 12);
        head.writeUInt32LE(crc, 14); head.writeUInt32LE(packed.length, 18); head.writeUInt32LE(data.length, 22);
        head.writeUInt16LE(nameBuf.length, 26); head.writeUInt16LE(0, 28);
        const cen = Buffer.alloc(46);
        cen.writeUInt32LE(0x02014b50, 0); cen.writeUInt16LE(20, 4); cen.writeUInt16LE(20, 6);
        cen.writeUInt16LE(0x0800, 8); cen.writeUInt16LE(8, 10); cen.writeUInt16LE(0, 12); cen.writeUInt16LE(0x21, 14);
        cen.writeUInt32LE(crc, 16); cen.writeUInt32LE(packed.length, 20); cen.writeUInt32LE(data.length, 24);
        cen.writeUInt16LE(nameBuf.length, 28); cen.writeUInt32LE(offset, 42);
        locals.push(head, nameBuf, packed);
        centrals.push(cen, nameBuf);
        offset += head.length + nameBuf.length + packed.length;
    }
    const cenSize = centrals.reduce((n, b) => n + b.length, 0);
    const end = Buffer.alloc(22);
    end.writeUInt32LE(0x06054b50, 0); end.writeUInt16LE(entries.length, 8); end.writeUInt16LE(entries.length, 10);
    end.writeUInt32LE(cenSize, 12); end.writeUInt32LE(offset, 16);
    return Buffer.concat([...locals, ...centrals, end]);
}
const packs = {}; // file name -> { bytes, checksum }
function addPack(fileName, entries) {
    const bytes = makeZip(entries);
    packs[fileName] = { bytes, checksum: crypto.createHash('md5').update(bytes).digest('hex') };
    return fileName;
}
// A level pack unzips into JSON/LevelDetails: levelstage.json plus each question's map file.
const levelPacks = contentData.level.map(p => {
    const levels = readJSON(p.file, LEVELS);
    const entries = [{ name: 'levelstage.json', data: Buffer.from(JSON.stringify(levels)) }];
    for (const l of levels.levels) for (const s of l.stages) for (const q of s.questions) {
        entries.push({ name: q.fileName, data: Buffer.from(JSON.stringify(questionMaps[String(q.id)])) });
    }
    return { productType: p.productType, file: addPack(`level_${p.productType}.zip`, entries) };
});
// The terms pack unzips into persistentDataPath, giving TNCPP/<lang code>.html.
const tncDir = path.join(DATA, contentData.tncpp.folder);
const tncFile = addPack('tncpp.zip', fs.readdirSync(tncDir).sort()
    .map(f => ({ name: 'TNCPP/' + f, data: fs.readFileSync(path.join(tncDir, f)) })));

// ---------------------------------------------------------------- memory
const accounts = new Map();   // userId -> account
const tokens = new Map();     // token -> userId
const store = {
    results: [], classroomResults: [], missionAnswers: [], arbgQuestions: [],
    missions: [], verifyEmails: [], activationAttempts: [], scans: [],
    analytics: [], pixel: [], groups: {}, socketEvents: [],
};
let nextUserId = 1, nextResultId = 1;
const newId = (bytes = 8) => crypto.randomBytes(bytes).toString('hex');
const now = () => Math.floor(Date.now() / 1000);

function createAccount(fields) {
    const id = nextUserId++;
    const acc = Object.assign({
        id, amsId: 1000 + id, uuid: crypto.randomUUID(), username: '', password: '', email: '',
        displayName: '', gender: '', role: 'student', isEmailVerified: false, guest: false,
        preferredLevel: 0, preferredStage: 0, programList: [], uniqueID: '', createdAt: now(),
    }, fields);
    accounts.set(id, acc);
    return acc;
}
function issueToken(acc) {
    const t = newId(16);
    tokens.set(t, acc.id);
    return t;
}
function userInfo(acc, token) {
    return {
        userToken: token, userId: acc.id, ams_user_id: acc.amsId, username: acc.username,
        displayName: acc.displayName, gender: acc.gender, role: acc.role, uuid: acc.uuid, email: acc.email,
        isEmailVerified: acc.isEmailVerified, preferredLevel: acc.preferredLevel, preferredStage: acc.preferredStage,
        programList: acc.programList, isGuest: acc.guest,
    };
}
const findByName = (name) => [...accounts.values()].find(a => !a.guest && name &&
    (a.username.toLowerCase() === name.toLowerCase() || (a.email && a.email.toLowerCase() === name.toLowerCase())));

// ---------------------------------------------------------------- progress from stored results
function resultsOf(userId) {
    return store.results.filter(r => r.userId === userId);
}
function maxStars(body) {
    const trials = Array.isArray(body.trialsList) ? body.trialsList : [];
    return Math.min(3, trials.reduce((m, t) => Math.max(m, Number(t.starCollected) || 0), 0));
}
function questionStatus(userId, qid) {
    const rs = resultsOf(userId).filter(r => String(r.body.questionId) === String(qid));
    // The game sends status "complete" or "incomplete" (LCStageResult.sendEntireTrialsStatusDict).
    const done = rs.filter(r => String(r.body.status).toLowerCase() === 'complete');
    return { completed: done.length > 0, stars: done.reduce((m, r) => Math.max(m, maxStars(r.body)), 0), played: rs.length > 0 };
}
// The shape LCLevelManager.UpdateStatus reads: levels[].stages[]{id,unlocked,collectedStars,questions[]}.
function levelsStatus(userId, levels) {
    return levels.map(l => {
        let prevDone = true;
        return {
            id: l.id,
            stages: l.stages.map(s => {
                const unlocked = prevDone;
                let nextSet = false, collected = 0, allDone = true;
                const questions = s.questions.map(q => {
                    const st = questionStatus(userId, q.id);
                    collected += st.stars;
                    allDone = allDone && st.completed;
                    const next = unlocked && !st.completed && !nextSet;
                    if (next) nextSet = true;
                    return { id: q.id, completed: st.completed, userStarsCollected: st.stars, nextActiveLevel: next };
                });
                prevDone = allDone;
                return { id: s.id, unlocked, collectedStars: collected, questions };
            }),
        };
    });
}
function storeResultList(userId, list, source) {
    for (const r of Array.isArray(list) ? list : []) {
        store.results.push({ resultId: nextResultId++, userId, source, body: r, receivedAt: now() });
    }
}

// ---------------------------------------------------------------- HTTP helpers
const ok = (result) => ({ success: true, errors: { code: 0, message: '' }, result: result === undefined ? {} : result });
const fail = (code, message) => ({ success: false, errors: { code, message }, result: {} });

function parseBody(req, raw) {
    if (!raw) return {};
    const type = (req.headers['content-type'] || '').toLowerCase();
    if (type.includes('json') || /^\s*[{[]/.test(raw)) {
        try { return JSON.parse(raw); } catch (e) { return { _invalid: raw }; }
    }
    return querystring.parse(raw);
}
// A value that the game sends as a JSON text inside a field (forCampaign, content, suggestedAnswer).
function maybeJSON(v) {
    if (typeof v !== 'string') return v;
    try { return JSON.parse(v); } catch (e) { return v; }
}
function auth(ctx) {
    const bearer = (ctx.req.headers.authorization || '').replace(/^Bearer\s+/i, '');
    const token = ctx.body.token || bearer;
    const id = tokens.get(token);
    return id ? { token, acc: accounts.get(id) } : null;
}
const needAuth = (ctx, fn) => { const a = auth(ctx); return a ? fn(a) : fail(ERR.TOKEN_INVALID, 'Token invalid'); };

// ---------------------------------------------------------------- socket state
const online = new Map();   // socket id -> { userId, deviceName, os }
const qrCodes = new Map();  // QR content -> socket id (classroom devices waiting to be logged in)
let io = null;
function socketsOfUser(userId) {
    return [...online.entries()].filter(([, v]) => v.userId === userId).map(([id]) => id);
}
// A teacher's LAN classroom that this server also plays (opened by POST /test/classroom/open): its roster is
// what getStudentList gives, and a child logs in by picking their name (uuid, any password), as in that app.
let lanClassroom = null;
const lanRoster = () => [...accounts.values()].filter(a => lanClassroom && lanClassroom.students.includes(a.id));
function lanStudent(a) {
    const s = [...online.values()].find(v => v.userId === a.id);
    return { uuid: a.uuid, amsID: a.amsId, name: a.displayName, studentID: String(a.id), deviceID: s ? s.deviceName || '' : '',
        appVersion: s ? s.os || '' : '', online: !!s };
}
const emitLanOnline = () => lanClassroom && io.emit('list_selected_students', { studentList: lanRoster().map(lanStudent).filter(x => x.online) });

// ---------------------------------------------------------------- API routes (path after /api/)
function apiVersion(ctx) {
    const host = `http://${ctx.req.headers.host || HOST + ':' + PORT}`;
    return ok({
        uniqueID: crypto.randomUUID(),
        neeedToUpdate: false, isForce: 0, appUrl: '',
        content: {
            level: levelPacks.map(p => ({ checksum: packs[p.file].checksum, url: `${host}/content/${p.file}`,
                size: packs[p.file].bytes.length, productType: p.productType })),
            tncpp: { checksum: packs[tncFile].checksum, url: `${host}/content/${tncFile}`,
                size: packs[tncFile].bytes.length, version: contentData.tncpp.version },
        },
        configuration: contentData.configuration || {},
        active_campaigns: contentData.active_campaigns || [],
    });
}

function checkNewUsername(name) {
    if (name.includes('@')) {
        if (!/^[^@\s]+@[^@\s]+\.[^@\s]+$/.test(name)) return fail(ERR.BAD_REQUEST, 'Invalid email');
        return findByName(name) ? fail(ERR.EMAIL_USED, 'Email already used') : null;
    }
    if (/^[^A-Za-z]/.test(name)) return fail(ERR.USERNAME_START_NUM_SPECIAL, 'Username cannot start with a number or special character');
    if (/[^A-Za-z0-9]/.test(name)) return fail(ERR.USERNAME_SPACE_SPECIAL, 'Username cannot contain spaces or special characters');
    return findByName(name) ? fail(ERR.USERNAME_USED, 'Username already used') : null;
}
// A guest's programs (e.g. a learning kit set by a test) follow it into the account it binds to.
function takeOverGuest(guestToken, acc) {
    const gid = tokens.get(guestToken);
    const guest = gid && accounts.get(gid);
    if (!guest || !guest.guest || guest === acc) return;
    for (const p of guest.programList) if (!acc.programList.some(x => x.type === p.type)) acc.programList.push(p);
    for (const r of store.results) if (r.userId === guest.id) r.userId = acc.id;
    tokens.delete(guestToken);
}

const routes = {
    'POST version': apiVersion,

    'POST user/register': (ctx) => {
        const { username = '', password = '', guestToken = '', uniqueID = '' } = ctx.body;
        if (!username || !password) return fail(ERR.BAD_REQUEST, 'Username and password are required');
        const bad = checkNewUsername(username);
        if (bad) return bad;
        const email = username.includes('@') ? username : '';
        const acc = createAccount({ username, password, email, displayName: email ? username.split('@')[0] : username,
            role: ctx.body.userType === 'teacher' ? 'teacher' : 'student', uniqueID, loginType: ctx.body.loginType });
        takeOverGuest(guestToken, acc);
        return ok(userInfo(acc, issueToken(acc)));
    },
    'POST user/login': (ctx) => {
        const { username = '', password = '', guestToken = '' } = ctx.body;
        const lanAcc = lanRoster().find(a => a.uuid === username);
        const acc = lanAcc || findByName(username);
        if (!acc || (!lanAcc && acc.password !== password)) return fail(ERR.WRONG_LOGIN, 'Incorrect username or password');
        takeOverGuest(guestToken, acc);
        return ok(userInfo(acc, issueToken(acc)));
    },
    'POST user/login/guest': (ctx) => {
        const campaign = maybeJSON(ctx.body.forCampaign);
        const acc = createAccount({ guest: true, displayName: (campaign && campaign.studentName) || 'Guest',
            uniqueID: ctx.body.uniqueID || '', campaign: campaign || null });
        return ok(userInfo(acc, issueToken(acc)));
    },
    'POST user/login/edmodo': () => fail(ERR.NOT_AVAILABLE, 'External login is not available on this server'),
    'POST user/login/google': () => fail(ERR.NOT_AVAILABLE, 'External login is not available on this server'),
    'POST user/profile': (ctx) => needAuth(ctx, ({ acc, token }) => ok(userInfo(acc, token))),
    'PUT user/profile': (ctx) => needAuth(ctx, ({ acc, token }) => {
        if (ctx.body.displayName !== undefined) acc.displayName = String(ctx.body.displayName);
        if (ctx.body.gender !== undefined) acc.gender = String(ctx.body.gender);
        if (ctx.body.forCampaign !== undefined) acc.campaign = maybeJSON(ctx.body.forCampaign);
        return ok(userInfo(acc, token));
    }),
    'POST user/logout': (ctx) => needAuth(ctx, ({ acc, token }) => {
        storeResultList(acc.id, ctx.body.resultList, 'logout');
        tokens.delete(token);
        return ok({});
    }),
    'POST user/verify/email': (ctx) => needAuth(ctx, ({ acc }) => {
        if (!acc.email) return fail(ERR.BAD_REQUEST, 'The account has no email address');
        store.verifyEmails.push({ userId: acc.id, email: acc.email, at: now() });
        return ok({ email: acc.email });
    }),
    'POST learningkit/activate/code': (ctx) => {
        if (ctx.body.token && !tokens.has(ctx.body.token)) return fail(ERR.TOKEN_INVALID, 'Token invalid');
        store.activationAttempts.push({ token: ctx.body.token || '', activationCode: ctx.body.activationCode, at: now() });
        return fail(ERR.CODE_INVALID, 'Invalid activation code');
    },
    // InAppReportJson: result is the list of level tabs, the Full Version's and the learning kit's (IARManager
    // hides the kit's in this build), locked where the account's programList lacks that program; one knowledge
    // point per chapter (its learning objective), scored by the stars collected in it. Grades are letters by score.
    'POST user/report': (ctx) => needAuth(ctx, ({ acc }) => ok([['lc', 'learning-centre'], ['lc-learning-kit', 'learning-kit']]
        .flatMap(([product, program]) => programLevels[product].map(l => {
        const grade = (score) => score >= 90 ? 'A' : score >= 75 ? 'B' : score >= 60 ? 'C' : score >= 40 ? 'D' : 'E';
        const pct = (n, of) => (of ? Math.round(100 * n / of) : 0);
        const qs = l.stages.flatMap(s => s.questions.map(q => questionStatus(acc.id, q.id)));
        const starTotal = l.stages.reduce((n, s) => n + s.totalStars, 0);
        const starCollected = qs.reduce((n, s) => n + s.stars, 0);
        const ids = new Set(l.stages.flatMap(s => s.questions.map(q => String(q.id))));
        const rs = resultsOf(acc.id).filter(r => ids.has(String(r.body.questionId)));
        const timeSpent = rs.reduce((n, r) => n + (Array.isArray(r.body.trialsList) ?
            r.body.trialsList.reduce((m, t) => m + (Number(t.timeSpend) || 0), 0) : 0), 0);
        const kps = l.stages.map(s => {
            const stars = s.questions.reduce((n, q) => n + questionStatus(acc.id, q.id).stars, 0);
            const score = pct(stars, s.totalStars);
            return { kpName: s.learningObjective.en_US || s.name, grade: grade(score), id: s.id, score };
        });
        const complete = qs.filter(s => s.completed).length, attempted = qs.filter(s => s.played && !s.completed).length;
        const weakest = kps.reduce((w, k) => (k.score < w.score ? k : w), kps[0]);
        const score = pct(starCollected, starTotal);
        return {
            levelName: l.levelName.en_US, levelId: l.id, locked: !acc.programList.some(p => p.type === program), played: qs.some(s => s.played),
            report: { grade: grade(score), score, timeSpent, missionTotal: qs.length, missionPlayed: qs.filter(s => s.played).length,
                starTotal, starCollected, recommendation: 'Replay the missions with fewer stars to collect them all.',
                kpTotal: kps.length, kpGained: kps.filter(k => k.score === 100).length, kps,
                completeness: {
                    complete: { numOfMission: complete, percentage: pct(complete, qs.length) },
                    attempted: { numOfMission: attempted, percentage: pct(attempted, qs.length) },
                    notPlayedYet: { numOfMission: qs.length - complete - attempted, percentage: pct(qs.length - complete - attempted, qs.length) } },
                tryToImprove: { name: weakest ? weakest.kpName : '', description: 'Play this chapter again to collect more stars.' },
                lastUpdateAt: rs.reduce((m, r) => Math.max(m, r.receivedAt), 0) },
        };
    })))),
    'POST user/question': (ctx) => needAuth(ctx, ({ acc }) => {
        store.arbgQuestions.push({ userId: acc.id, questions: ctx.body.questions || [], at: now() });
        return ok({});
    }),

    // results
    'POST result/entireRoundAnswer': (ctx) => needAuth(ctx, ({ acc }) => {
        const rec = { resultId: nextResultId++, userId: acc.id, source: 'live', body: ctx.body, receivedAt: now() };
        store.results.push(rec);
        return ok({ resultId: rec.resultId });
    }),
    'POST result/updateDifficulty': (ctx) => needAuth(ctx, ({ acc }) => {
        const rec = store.results.find(r => r.resultId === Number(ctx.body.resultId) && r.userId === acc.id);
        if (!rec) return fail(ERR.NOT_FOUND, 'Result not found');
        rec.difficulty = ctx.body.difficulty;
        return ok({ resultId: rec.resultId });
    }),
    'POST result/offlineData': (ctx) => needAuth(ctx, ({ acc }) => {
        storeResultList(acc.id, ctx.body.resultList, 'offline');
        return ok({ count: Array.isArray(ctx.body.resultList) ? ctx.body.resultList.length : 0 });
    }),
    'POST classroom/result/entireRoundAnswer': (ctx) => {
        const a = auth(ctx);
        const rec = { resultId: nextResultId++, userId: a ? a.acc.id : null, body: ctx.body, receivedAt: now() };
        store.classroomResults.push(rec);
        return ok({ resultId: rec.resultId });
    },

    // progress and levels
    'POST global/userProgress': (ctx) => needAuth(ctx, ({ acc, token }) => {
        storeResultList(acc.id, ctx.body.resultList, 'progress');
        return ok(Object.assign(userInfo(acc, token), { product: ctx.body.product || '', levels: levelsStatus(acc.id, levelsOf(ctx)) }));
    }),
    'POST global/main': (ctx) => needAuth(ctx, ({ acc, token }) =>
        ok(Object.assign(userInfo(acc, token), { levels: levelsStatus(acc.id, levelsOf(ctx)) }))),
    'POST question/detail': (ctx) => needAuth(ctx, () => {
        const map = questionMaps[String(ctx.body.questionId)];
        return map ? ok(map) : fail(ERR.NOT_FOUND, 'Question not found');
    }),
    'POST question/level/list': (ctx) => needAuth(ctx, ({ acc }) => ok(levelsStatus(acc.id, levelsOf(ctx)).map((ls, i) => {
        const l = levelsOf(ctx)[i];
        return { id: l.id, levelName: String(l.order), levelNickname: l.levelName.en_US,
            collectedStars: String(ls.stages.reduce((n, s) => n + s.collectedStars, 0)),
            totalStars: String(l.stages.reduce((n, s) => n + s.totalStars, 0)), imagePath: '' };
    }))),
    'POST question/stage/list': (ctx) => needAuth(ctx, ({ acc }) => {
        const levels = levelsOf(ctx), i = levels.findIndex(l => String(l.id) === String(ctx.body.levelId));
        if (i < 0) return fail(ERR.NOT_FOUND, 'Level not found');
        const l = levels[i], ls = levelsStatus(acc.id, levels)[i];
        return ok(l.stages.map((s, j) => ({
            stageId: s.id, stageName: s.name, learningObjective: s.learningObjective.en_US, unlocked: ls.stages[j].unlocked,
            stages: s.questions.map((q, k) => {
                const qs = ls.stages[j].questions[k];
                return { question_id: q.id, completed: qs.completed, nextActiveLevel: qs.nextActiveLevel,
                    userStarsCollected: qs.userStarsCollected, name: q.order,
                    info: { objective: q.info.objective.en_US, imagesAndText: [] },
                    checksum: crypto.createHash('md5').update(JSON.stringify(questionMaps[String(q.id)] || {})).digest('hex'),
                    showTutorial: q.showTutorial };
            }),
        })));
    }),
    'GET level/all': () => ok(programLevels.lc),
    'POST privateUse/getAllQuestions': (ctx) => needAuth(ctx, () => ok(allQuestions()
        .filter(x => (!ctx.body.levelId || String(x.level.id) === String(ctx.body.levelId)) &&
            (!ctx.body.stageId || String(x.stage.id) === String(ctx.body.stageId)))
        .map(x => ({ id: x.q.id, filename_ref: x.q.fileName })))),

    // classroom lessons and materials
    'POST classroom/lesson/list': () => ok({ lessonLists: lessonData.lessonLists }),
    'POST classroom/material/list': (ctx) => {
        const lesson = lessonData.lessonLists.find(l => String(l.id) === String(ctx.body.lessonId));
        if (!lesson) return fail(ERR.NOT_FOUND, 'Lesson not found');
        return ok({ materialLists: lesson.chapters.flatMap(c => c.materials) });
    },
    'POST classroom/material/detail': (ctx) => {
        const m = lessonData.materials[ctx.body.uuid];
        if (!m) return fail(ERR.NOT_FOUND, 'Material not found');
        const { questions, ...detail } = m;
        // Page images are files of the data folder's lessons/, served by this server.
        const url = (f) => f && `http://${ctx.req.headers.host}/${f}`;
        return ok(Object.assign(detail, { contentLists: (m.contentLists || []).map(c => Object.assign({}, c, { imageUrl: url(c.imageUrl), thumbnailUrl: url(c.thumbnailUrl) })) }));
    },
    'POST classroom/material/question': (ctx) => {
        const m = lessonData.materials[ctx.body.uuid];
        return m ? ok({ materialQuestionLists: m.questions }) : fail(ERR.NOT_FOUND, 'Material not found');
    },
    'POST classroom/material/questionDetail': (ctx) => {
        const map = questionMaps[String(ctx.body.uuid)];
        return map ? ok({ materialQuestionDetail: Object.assign({ uuid: String(ctx.body.uuid) }, map) })
            : fail(ERR.NOT_FOUND, 'Question not found');
    },
    // The selection panel sends players 2 or 4 and difficulty easy, intermediate, hard or random (any; the game
    // then reads the map's own difficulty).
    'POST classroom/collaboration/questionDetail': (ctx) => {
        const players = Number(ctx.body.players) || 1, difficulty = String(ctx.body.difficulty || 'random').toLowerCase();
        const hits = Object.entries(questionMaps).filter(([, m]) => (m.players || []).length === players &&
            (difficulty === 'random' || !m.difficulty || String(m.difficulty).toLowerCase() === difficulty));
        const hit = hits[Math.floor(Math.random() * hits.length)];
        if (!hit) return fail(ERR.NOT_FOUND, `No question for ${players} players`);
        return ok({ collaobrationQuestionDetail: Object.assign({ questionUuid: hit[0] }, hit[1]) });
    },
    'POST collaboration/getGroupDetails': (ctx) => needAuth(ctx, () => {
        const g = store.groups[ctx.body.groupUniqueId];
        return g ? ok(g) : fail(ERR.NOT_FOUND, 'Group not found');
    }),
    'GET getStudentList': () => lanClassroom ? ok(lanRoster().map(lanStudent)) : ok([...new Set([...online.values()].map(v => v.userId).filter(Boolean))]
        .map(id => accounts.get(id)).filter(a => a && a.role === 'student')
        .map(a => {
            const s = [...online.values()].find(v => v.userId === a.id);
            return { uuid: a.uuid, amsID: a.amsId, name: a.displayName, studentID: String(a.id), deviceID: s.deviceName || '', appVersion: s.os || '' };
        })),

    // classroom login by QR: the scanning user's account logs the waiting classroom device in.
    'POST classroom/auth/scanCode': (ctx) => needAuth(ctx, ({ acc }) => {
        const sid = qrCodes.get(ctx.body.content);
        store.scans.push({ userId: acc.id, content: ctx.body.content, matched: !!sid, at: now() });
        if (!sid) return fail(ERR.NOT_FOUND, 'Unknown or expired QR code');
        qrCodes.delete(ctx.body.content);
        const deviceToken = issueToken(acc);
        online.set(sid, Object.assign(online.get(sid) || {}, { userId: acc.id }));
        io.to(sid).emit('loginSuccess', JSON.stringify({ userToken: deviceToken, userDisplayName: acc.displayName }));
        return ok({});
    }),

    // creative space
    'POST classroom/creativeSpace/submitGeneratedMission': (ctx) => {
        const b = ctx.body;
        let uniqueId;
        do { uniqueId = newId(3).toUpperCase(); } while (store.missions.some(m => m.uniqueId === uniqueId));
        const m = { uniqueId, traps: Number(b.traps) || 0, crystals: Number(b.crystals) || 0, createdBy: b.name || '',
            email: b.email || '', createdAtTS: now(), compltedCount: 0, bestPlayer: {},
            content: maybeJSON(b.content), suggestedAnswer: maybeJSON(b.suggestedAnswer) };
        store.missions.push(m);
        return ok({ uniqueId, traps: m.traps, crystals: m.crystals, createdBy: m.createdBy, createdAtTS: m.createdAtTS });
    },
    'GET classroom/creativeSpace/missionList': (ctx) => {
        const per = 10, list = store.missions.slice().reverse();
        const last = Math.max(1, Math.ceil(list.length / per));
        const page = Math.min(Math.max(1, parseInt(ctx.query.page, 10) || 1), last);
        const data = list.slice((page - 1) * per, page * per).map(missionSummary);
        const url = (p) => `http://${ctx.req.headers.host}/api/classroom/creativeSpace/missionList?page=${p}`;
        return ok({ data, total: list.length, per_total: per, current_page: page, last_page: last,
            from: data.length ? (page - 1) * per + 1 : 0, to: (page - 1) * per + data.length,
            prev_page_url: page > 1 ? url(page - 1) : null, next_page_url: page < last ? url(page + 1) : null });
    },
    'GET classroom/creativeSpace/popularMissionList': () => ok({ missionList: store.missions.slice()
        .sort((a, b) => b.compltedCount - a.compltedCount || b.createdAtTS - a.createdAtTS).slice(0, 10).map(missionSummary) }),
    'POST classroom/creativeSpace/questionDetail': (ctx) => {
        const m = store.missions.find(x => x.uniqueId === ctx.body.uniqueId);
        if (!m) return fail(ERR.NOT_FOUND, 'Mission not found');
        // LCMapDataInfo reads the map keys at the top level, beside suggestedAnswer.
        const content = typeof m.content === 'object' && m.content ? m.content : {};
        return ok(Object.assign({}, content, missionSummary(m), { suggestedAnswer: m.suggestedAnswer }));
    },
    'POST classroom/creativeSpace/submitMissionAnswer': (ctx) => {
        const b = ctx.body;
        const m = store.missions.find(x => x.uniqueId === b.questionUniqueId);
        if (!m) return fail(ERR.NOT_FOUND, 'Mission not found');
        const rec = { resultId: nextResultId++, body: b, receivedAt: now() };
        store.missionAnswers.push(rec);
        if (b.status === 'complete') {
            m.compltedCount++;
            // Only won plays: CSGameResult.GetResultStarCount gives an unfinished trial 0 stars, a finished one 1 to 3.
            const times = (Array.isArray(b.trialsList) ? b.trialsList : []).filter(t => Number(t.starCollected) > 0)
                .map(t => Number(t.timeSpend)).filter(t => t > 0);
            const best = times.length ? Math.min(...times) : 0;
            if (best && (!m.bestPlayer.timeSpend || best < m.bestPlayer.timeSpend)) m.bestPlayer = { name: b.name || '', timeSpend: best };
        }
        return ok({ resultId: rec.resultId });
    },
};
function missionSummary(m) {
    return { uniqueId: m.uniqueId, traps: m.traps, crystals: m.crystals, createdBy: m.createdBy,
        createdAtTS: m.createdAtTS, compltedCount: m.compltedCount, bestPlayer: m.bestPlayer };
}

// ---------------------------------------------------------------- test-only routes (not called by the game)
const testRoutes = {
    // Grants programs, e.g. {"username":"alice","programList":[{"type":"learning-kit","expireAt":"1893456000"}]}
    // (types the game reads: learning-centre, explorer-program + remainingSecond, learning-kit + expireAt).
    'POST /test/account/programs': (ctx) => {
        const b = ctx.body;
        const acc = b.userId ? accounts.get(Number(b.userId)) : b.token ? accounts.get(tokens.get(b.token)) : findByName(b.username);
        if (!acc) return fail(ERR.NOT_FOUND, 'Account not found');
        if (!Array.isArray(b.programList)) return fail(ERR.BAD_REQUEST, 'programList must be an array');
        acc.programList = b.programList;
        return ok({ userId: acc.id, programList: acc.programList });
    },
    // A teacher's invitation: creates the group and sends ask_for_join_room to the listed users' sockets
    // (all logged-in sockets when userIds is absent).
    'POST /test/room/invite': (ctx) => {
        const b = ctx.body;
        if (!b.groupId) return fail(ERR.BAD_REQUEST, 'groupId is required');
        const g = { groupId: String(b.groupId), teacherDisplayName: b.teacherDisplayName || 'Teacher',
            questionDetails: b.questionDetails || {}, mission: b.mission || [], status: 'WAITING',
            questionId: Number(b.questionId) || 0, members: [], ready: [], submissions: {},
            observers: (b.observerIds || []).map(Number) }; // watch the game (LCGameSocket's role "observer"), play no part
        store.groups[g.groupId] = g;
        const targets = [...online.entries()].filter(([, v]) => v.userId && (!b.userIds || b.userIds.includes(v.userId)));
        for (const [sid] of targets) io.to(sid).emit('ask_for_join_room', invitation(g));
        return ok({ groupId: g.groupId, sentTo: targets.length });
    },
    // The teacher starts the invited group's game (what the teacher's portal does): start_game to its members.
    'POST /test/room/start': (ctx) => {
        const g = store.groups[ctx.body.groupId];
        if (!g) return fail(ERR.NOT_FOUND, 'Group not found');
        g.status = 'IN_GAME'; g.ready = []; g.submissions = {};
        io.to(g.groupId).emit('start_game', roomDetails(g));
        return ok({ groupId: g.groupId, members: g.members.length });
    },
    // A network drop: the user's socket connections are cut without a goodbye, so the client reconnects.
    'POST /test/socket/drop': (ctx) => {
        const ids = socketsOfUser(Number(ctx.body.userId));
        for (const id of ids) { const s = io.sockets.sockets.get(id); if (s) s.conn.close(); }
        return ok({ dropped: ids.length });
    },
    // Opens a teacher's LAN classroom with these students (usernames; all students when absent).
    'POST /test/classroom/open': (ctx) => {
        const names = Array.isArray(ctx.body.students) ? ctx.body.students : null;
        lanClassroom = { teacher: ctx.body.teacher || 'Teacher', course: ctx.body.course || '',
            students: [...accounts.values()].filter(a => a.role === 'student' && !a.guest && (!names || names.includes(a.username))).map(a => a.id) };
        return ok({ students: lanClassroom.students.length });
    },
    'GET /test/state': () => ok({
        accounts: [...accounts.values()].map(({ password, ...a }) => a),
        online: [...online.entries()].map(([sid, v]) => Object.assign({ socketId: sid }, v)),
        ...store,
    }),
};
function invitation(g) {
    return { groupId: g.groupId, teacherDisplayName: g.teacherDisplayName, questionDetails: g.questionDetails,
        mission: g.mission, status: g.status };
}

// ---------------------------------------------------------------- HTTP server
const server = http.createServer((req, res) => {
    const chunks = [];
    req.on('data', c => chunks.push(c));
    req.on('end', () => {
        const url = new URL(req.url, `http://${req.headers.host || HOST}`);
        const send = (status, obj, type = 'application/json') => {
            const body = Buffer.isBuffer(obj) ? obj : Buffer.from(JSON.stringify(obj));
            res.writeHead(status, { 'Content-Type': type, 'Content-Length': body.length });
            res.end(body);
        };
        if (req.method === 'GET' && /^\/lessons\/[\w.-]+$/.test(url.pathname)) {
            const f = path.join(DATA, url.pathname);
            return fs.existsSync(f) ? send(200, fs.readFileSync(f), 'image/png') : send(404, fail(ERR.NOT_FOUND, 'Not found'));
        }
        if (req.method === 'GET' && url.pathname.startsWith('/content/')) {
            const p = packs[url.pathname.slice('/content/'.length)];
            return p ? send(200, p.bytes, 'application/zip') : send(404, fail(ERR.NOT_FOUND, 'Not found'));
        }
        const ctx = { req, query: Object.fromEntries(url.searchParams), body: parseBody(req, Buffer.concat(chunks).toString('utf8')) };
        // Analytics (GameConfig.BaseURL + "/api/analytics") and pixel logs (PLLogURL + "/api/v1/pixel").
        if (req.method === 'POST' && (url.pathname === '/api/analytics' || url.pathname === '/api/v1/pixel')) {
            const list = Array.isArray(ctx.body.contentList) ? ctx.body.contentList : [];
            store[url.pathname === '/api/analytics' ? 'analytics' : 'pixel'].push(...list);
            return send(200, ok({ count: list.length }));
        }
        let handler = testRoutes[`${req.method} ${url.pathname}`];
        if (!handler && url.pathname.startsWith('/api/')) {
            const rel = url.pathname.slice(5).replace(/\/+$/, '');
            handler = routes[`${req.method} ${rel}`];
            const lv = /^level\/(\d+)$/.exec(rel); // GameDataConstant.GetLevelURL + level
            if (!handler && req.method === 'GET' && lv) {
                const l = Object.values(programLevels).flat().find(x => String(x.id) === lv[1]);
                handler = () => (l ? ok(l) : fail(ERR.NOT_FOUND, 'Level not found'));
            }
        }
        if (!handler) return send(404, fail(ERR.NOT_FOUND, `No route ${req.method} ${url.pathname}`));
        let reply;
        try { reply = handler(ctx); } catch (e) { console.error(e); return send(500, fail(500, 'Server error')); }
        console.log(`${req.method} ${url.pathname} -> ${reply.success ? 'ok' : 'error ' + reply.errors.code}`);
        send(200, reply); // game errors travel in the envelope; Networking treats >= 400 as a network failure
    });
});

// ---------------------------------------------------------------- Socket.IO (LCGameSocket)
io = new Server(server, { path: '/socket.io/', cors: { origin: '*' } });
const roomOf = (s) => s.data.roomId && store.groups[s.data.roomId];
function userJSON(g, userId) {
    const a = accounts.get(userId);
    const i = g.members.indexOf(userId);
    return { id: a.amsId, name: a.displayName, isHost: i === 0, playerNum: i + 1 };
}
function roomDetails(g) {
    return { roomID: g.groupId, roomInfo: { map: g.questionDetails.mapName || '', level: g.questionDetails.levelName || '' },
        roomStatus: g.status, roomNum: 1, questionID: g.questionId, missionNum: 1,
        playerList: g.members.map(id => { const a = accounts.get(id);
            return { amsID: a.amsId, name: a.displayName, gender: a.gender, online: String(socketsOfUser(id).length > 0),
                role: g.observers.includes(id) ? 'observer' : 'player' }; }) };
}
function playersOf(g) {
    return g.members.filter(id => !g.observers.includes(id));
}
const onlineList = (g) => ({ playerList: g.members.filter(id => socketsOfUser(id).length).map(id => accounts.get(id).amsId) });

io.on('connection', (s) => {
    online.set(s.id, { userId: null });
    const log = (event, args) => store.socketEvents.push({ socketId: s.id, event, args, at: now() });
    const me = () => online.get(s.id).userId;

    s.on('connection', () => log('connection', []));
    s.on('login', (token, deviceName, os) => {
        log('login', [token ? '<token>' : '', deviceName, os]);
        const userId = tokens.get(token);
        online.set(s.id, { userId: userId || null, deviceName, os });
        if (userId) { emitLanOnline(); return s.emit('login_callback', String(userId)); }
        // No valid token: a classroom device waiting to be logged in by a scanned QR code.
        const code = 'classroom-login:' + newId(12);
        qrCodes.set(code, s.id);
        s.emit('qrcode', code);
    });
    s.on('logout', (token) => {
        log('logout', []);
        online.set(s.id, Object.assign(online.get(s.id), { userId: null }));
    });
    const join = (roomId) => {
        const g = store.groups[roomId];
        const uid = me();
        if (!g || !uid) return false;
        const total = Number(g.questionDetails.totalPlayer) || Infinity;
        if (!g.members.includes(uid)) {
            if (!g.observers.includes(uid) && playersOf(g).length >= total) { s.emit('room_full', g.groupId); return false; }
            g.members.push(uid);
            s.to(g.groupId).emit('new_user_arrived', userJSON(g, uid));
        }
        s.join(g.groupId);
        s.data.roomId = g.groupId;
        return true;
    };
    s.on('join_room', (roomId) => {
        log('join_room', [roomId]);
        const g = store.groups[roomId];
        if (!join(roomId)) return;
        s.emit('users_in_room', { total: g.members.length, question_id: g.questionId, userList: g.members.map(id => userJSON(g, id)) });
    });
    s.on('leave_room', (roomId) => {
        log('leave_room', [roomId]);
        const g = store.groups[roomId], uid = me();
        if (!g || !g.members.includes(uid)) return;
        const left = userJSON(g, uid), wasHost = g.members[0] === uid;
        g.members = g.members.filter(id => id !== uid);
        s.leave(g.groupId);
        s.data.roomId = null;
        io.to(g.groupId).emit('user_left_room', left.name);
        if (wasHost && g.members.length) io.to(g.groupId).emit('update_host', userJSON(g, g.members[0]));
    });
    s.on('start_game', (levelKey) => {
        log('start_game', [levelKey]);
        const g = roomOf(s);
        if (!g) return;
        g.status = 'IN_GAME'; g.ready = []; g.submissions = {};
        io.to(g.groupId).emit('start_game', roomDetails(g));
    });
    s.on('get_group_status', () => {
        log('get_group_status', []);
        const g = roomOf(s);
        if (g) s.emit('check_reconnect_status', invitation(g), g.questionDetails);
    });
    s.on('user_reconnect_to_socket', (token, roomId) => {
        log('user_reconnect_to_socket', ['<token>', roomId]);
        const userId = tokens.get(token);
        if (!userId) return;
        online.set(s.id, Object.assign(online.get(s.id), { userId }));
        const g = store.groups[roomId];
        if (g && g.members.includes(userId)) { join(roomId); s.emit('check_reconnect_status', invitation(g), g.questionDetails); }
    });
    s.on('user_reconnect_to_game', (roomId) => {
        log('user_reconnect_to_game', [roomId]);
        const g = store.groups[roomId];
        if (!g || !join(roomId)) return s.emit('in_game_status', false);
        s.emit('in_game_status', g.status === 'IN_GAME');
        io.to(g.groupId).emit('user_reconnect_to_game', accounts.get(me()).displayName);
        io.to(g.groupId).emit('list_online_players', onlineList(g));
    });
    // Team play: each player's commands; when every member has sent theirs, all run together.
    s.on('submit_cmd', (...args) => {
        log('submit_cmd', args.length === 7 ? ['<token>', ...args.slice(1)] : args);
        const g = roomOf(s), uid = me();
        if (!g || !uid) return;
        const answerText = args.length >= 6 ? args[5] : args[2];
        let answers = maybeJSON(answerText);
        if (answers && !Array.isArray(answers)) answers = answers.answer || [];
        g.submissions[uid] = { amsID: accounts.get(uid).amsId, answers: answers || [] };
        if (!g.ready.includes(uid)) g.ready.push(uid);
        io.to(g.groupId).emit('user_ready', { playerList: g.ready.map(id => accounts.get(id).amsId) });
        if (playersOf(g).every(id => g.ready.includes(id))) {
            io.to(g.groupId).emit('simulation_start', { playerCommands: playersOf(g).map(id => g.submissions[id]) });
            g.ready = []; g.submissions = {};
        }
    });
    s.on('cancel_cmd', (stageId) => {
        log('cancel_cmd', [stageId]);
        const g = roomOf(s), uid = me();
        if (!g) return;
        g.ready = g.ready.filter(id => id !== uid);
        delete g.submissions[uid];
        io.to(g.groupId).emit('user_ready', { playerList: g.ready.map(id => accounts.get(id).amsId) });
    });
    for (const ev of ['mission_complete', 'mission_fail', 'web_portal_update_question', 'init_webgl']) {
        s.on(ev, (...args) => log(ev, ev === 'web_portal_update_question' ? ['<token>', ...args.slice(1)] : args));
    }
    s.on('disconnect', () => {
        for (const [code, sid] of qrCodes) if (sid === s.id) qrCodes.delete(code);
        const g = roomOf(s);
        online.delete(s.id);
        if (g) io.to(g.groupId).emit('list_online_players', onlineList(g));
        emitLanOnline();
    });
});

server.listen(PORT, HOST, () => console.log(`game server stand-in on http://${HOST}:${PORT} (Socket.IO at /socket.io/)`));
