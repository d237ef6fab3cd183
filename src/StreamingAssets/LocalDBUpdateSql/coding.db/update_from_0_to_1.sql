CREATE TABLE IF NOT EXISTS asset_checksum (id INTEGER PRIMARY KEY AUTOINCREMENT, asset_type TEXT NOT NULL, checksum TEXT, additional_info TEXT);
CREATE TABLE IF NOT EXISTS stagemap (id INTEGER PRIMARY KEY AUTOINCREMENT, question_id INTEGER NOT NULL, checksum TEXT);
CREATE TABLE IF NOT EXISTS books (id INTEGER PRIMARY KEY, is_downloaded TEXT);
CREATE TABLE IF NOT EXISTS entire_trial_log (id INTEGER PRIMARY KEY AUTOINCREMENT, user_id INTEGER, question_id TEXT, qiqg_id INTEGER DEFAULT -1, status TEXT, trials_json TEXT, difficulty TEXT, timestamp INTEGER, is_sent_to_server INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS entire_trial_log_sp_event (id INTEGER PRIMARY KEY AUTOINCREMENT, user_id INTEGER, question_id TEXT, qiqg_id INTEGER DEFAULT -1, status TEXT, trials_json TEXT, difficulty TEXT, timestamp INTEGER, is_sent_to_server INTEGER NOT NULL DEFAULT 0, event_id TEXT);
CREATE TABLE IF NOT EXISTS thundergo_question (id INTEGER PRIMARY KEY, user_id INTEGER, question_json TEXT, timestamp INTEGER, is_sent_to_server INTEGER NOT NULL DEFAULT 0, is_question_solved INTEGER NOT NULL DEFAULT 0);
CREATE TABLE IF NOT EXISTS thundergo_entire_trial_log (id INTEGER PRIMARY KEY AUTOINCREMENT, user_id INTEGER, question_id TEXT, status TEXT, trials_json TEXT, timestamp INTEGER, is_sent_to_server INTEGER NOT NULL DEFAULT 0);
