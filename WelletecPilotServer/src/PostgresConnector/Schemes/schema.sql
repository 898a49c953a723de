CREATE SCHEMA IF NOT EXISTS dbp;

-- main file tables
CREATE TABLE dbp.database_version (version integer NOT NULL);

CREATE TABLE dbp.database_id (id uuid NOT NULL);

CREATE TABLE dbp.metadata (version bigint NOT NULL, data bytea);

CREATE TABLE dbp.changesets (id bigint PRIMARY KEY, creator_id integer NOT NULL, data bytea);

CREATE TABLE dbp.rules (id uuid PRIMARY KEY, name text);

CREATE TABLE dbp.changeset_data (identity uuid PRIMARY KEY, data bytea);

CREATE TABLE dbp.rule_changeset_data (
    rule_id uuid NOT NULL REFERENCES dbp.rules(id),
    data_identity uuid NOT NULL REFERENCES dbp.changeset_data(identity),
    PRIMARY KEY (rule_id, data_identity)
);

CREATE TABLE dbp.people (id integer PRIMARY KEY, login text, display_name text, icon bytea);

CREATE TABLE dbp.organization_units (id integer PRIMARY KEY, title text, parent_id integer);

CREATE TABLE dbp.notifications (person_id integer NOT NULL, changeset_id bigint NOT NULL, PRIMARY KEY (person_id, changeset_id));

CREATE TABLE dbp.settings (key text PRIMARY KEY, value text);

CREATE TABLE dbp.counters (name text PRIMARY KEY, value bigint NOT NULL);

CREATE TABLE dbp.objects (id uuid PRIMARY KEY, parent_id uuid NOT NULL, type_id integer NOT NULL, creator_id integer NOT NULL);

CREATE TABLE dbp.subscriptions (
    object_id uuid NOT NULL REFERENCES dbp.objects(id),
    person_id integer NOT NULL,
    PRIMARY KEY (object_id, person_id)
);

CREATE TABLE dbp.inheritable_access (object_id uuid NOT NULL, org_unit_id integer NOT NULL, access integer NOT NULL, PRIMARY KEY (object_id, org_unit_id));

CREATE TABLE dbp.history_items (
    id uuid PRIMARY KEY,
    object_id uuid NOT NULL,
    reason text,
    creator_id integer NOT NULL,
    created timestamptz NOT NULL,
    object bytea NOT NULL
);

CREATE TABLE dbp.falist (id uuid PRIMARY KEY, file_name text, change_time timestamptz NOT NULL, is_deleted boolean NOT NULL);

CREATE TABLE dbp.famediator (file_id uuid NOT NULL, object_id uuid NOT NULL, fa_id uuid NOT NULL);

-- messages file tables
CREATE TABLE dbp.chats (
    id uuid PRIMARY KEY,
    name text,
    description text,
    creator_id integer NOT NULL REFERENCES dbp.people(id),
    type integer NOT NULL,
    last_message_id uuid,
    creation_date_utc timestamptz NOT NULL
);

CREATE TABLE dbp.messages (
    id uuid PRIMARY KEY,
    data bytea,
    creator_id integer NOT NULL REFERENCES dbp.people(id),
    date_time_server_utc timestamptz,
    date_time_local_utc timestamptz NOT NULL,
    chat_id uuid NOT NULL REFERENCES dbp.chats(id),
    related_message_id uuid,
    type integer NOT NULL
);

ALTER TABLE dbp.chats ADD CONSTRAINT fk_chats_last_message FOREIGN KEY (last_message_id) REFERENCES dbp.messages(id);

CREATE TABLE dbp.chat_members (
    chat_id uuid NOT NULL REFERENCES dbp.chats(id),
    person_id integer NOT NULL REFERENCES dbp.people(id),
    is_admin boolean NOT NULL,
    is_deleted boolean NOT NULL,
    is_notifiable boolean NOT NULL,
    date_updated timestamptz NOT NULL,
    is_viewer_only boolean NOT NULL,
    PRIMARY KEY (chat_id, person_id)
);

CREATE TABLE dbp.message_person (
    chat_id uuid NOT NULL REFERENCES dbp.chats(id),
    message_id uuid NOT NULL REFERENCES dbp.messages(id),
    person_id integer NOT NULL REFERENCES dbp.people(id),
    isSent boolean NOT NULL,
    mark_as_unread boolean NOT NULL,
    date timestamptz NOT NULL,
    PRIMARY KEY (message_id, person_id)
);

CREATE TABLE dbp.relations (
    object_id uuid NOT NULL REFERENCES dbp.objects(id),
    chat_id uuid NOT NULL REFERENCES dbp.chats(id),
    type integer NOT NULL,
    message_id uuid REFERENCES dbp.messages(id),
    is_deleted boolean NOT NULL,
    PRIMARY KEY (object_id, chat_id, type)
);
