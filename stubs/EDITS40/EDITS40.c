/*
 * STAND-IN for the native validation engine (EDITS40.dll) that EDITSInterop binds.
 * It is not the engine. It exports only the calls that RUNEDITS_NET makes, with the signatures
 * of EDITSInterop, so that the program's own code can run on real input here. It reads a
 * plain-text metafile of its own:
 *
 *   LAYOUT|<name>|<record length>
 *   FIELD|<name>|<start column, from 1>|<length>          (a field of the LAYOUT above it)
 *   EDIT|<name>|<E or W>|<rule>|<field>[,<field>...]|<argument>|<message text>
 *   SET|<name>|<edit name>|<edit name>...
 *
 * Rules: REQUIRED (every named field is non-blank), NUMERIC (every non-blank named field holds
 * digits only) and VALUES (the first field's trimmed value is one of the codes, separated by
 * spaces, in the argument). A line that starts with # is a comment.
 * Layout, edit-set and edit indexes count from 0; message numbers and field numbers from 1.
 * The src project builds it with gcc into libEDITS40.so beside the program.
 */
#include <ctype.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define NAME_LEN 100
#define TEXT_LEN 256
#define MAX_IDS 64

enum {
    ERR_OPEN = 1, ERR_MALFORMED, ERR_ID, ERR_INDEX, ERR_LAYOUT, ERR_SET, ERR_HANDLE,
    ERR_RECORD, ERR_PASS, ERR_FIELD, ERR_MESSAGE, ERR_EDIT_FIELD, ERR_LAST
};

static const char *reasons[ERR_LAST] = {
    "",
    "the metafile can't be opened",
    "the metafile has a malformed line",
    "unknown metafile id",
    "index out of range",
    "unknown record layout",
    "unknown edit set",
    "not a loaded edit set handle",
    "no record allocated for this handle",
    "no field left in this record layout pass",
    "unknown field handle",
    "message number out of range",
    "an edit names a field that the record layout lacks"
};

enum { RULE_REQUIRED, RULE_NUMERIC, RULE_VALUES };

typedef struct { char name[NAME_LEN]; int start, length, noskip; } Field;
typedef struct { char name[NAME_LEN]; int length, nfields; Field *fields; } Layout;
typedef struct {
    char name[NAME_LEN], arg[TEXT_LEN], text[TEXT_LEN];
    char type;
    int rule, nfields;
    char (*fields)[NAME_LEN];
} Edit;
typedef struct { int edit, dontrun, errors, warns, skips; } SetEntry;
typedef struct { char name[NAME_LEN]; int loaded, size; SetEntry *entries; } EditSet;
typedef struct { int set, entry; char type; } Message;

typedef struct {
    Layout *layouts; int nlayouts;
    Edit *edits; int nedits;
    EditSet *sets; int nsets;
    char *record; int recsize;
    int layout;                 /* layout of the current record, -1 when none */
    int *failed;                /* fields of the current layout that failed an edit */
    int pass_layout, pass_next; /* the record layout pass, -1 when none */
    Message *messages; int nmessages;
} Metafile;

static Metafile *metafiles[MAX_IDS];
static char last_function[NAME_LEN] = "";
static char last_detail[TEXT_LEN] = "";

static int fail(int code, const char *function, const char *detail)
{
    snprintf(last_function, sizeof last_function, "%s", function);
    snprintf(last_detail, sizeof last_detail, "%s", detail ? detail : "");
    return code;
}

static Metafile *get(int id)
{
    return (id >= 1 && id <= MAX_IDS) ? metafiles[id - 1] : NULL;
}

static void *grow(void *items, int count, size_t size)
{
    void *p = realloc(items, (count + 1) * size);
    if (!p) abort();
    memset((char *)p + count * size, 0, size);
    return p;
}

static void copy_name(char *dst, const char *src)
{
    snprintf(dst, NAME_LEN, "%s", src);
}

static void free_metafile(Metafile *m)
{
    int i;
    for (i = 0; i < m->nlayouts; i++) free(m->layouts[i].fields);
    for (i = 0; i < m->nedits; i++) free(m->edits[i].fields);
    for (i = 0; i < m->nsets; i++) free(m->sets[i].entries);
    free(m->layouts); free(m->edits); free(m->sets);
    free(m->record); free(m->failed); free(m->messages);
    free(m);
}

/* Splits line at '|' in place; gives the number of parts. */
static int split(char *line, char **parts, int max)
{
    int n = 0;
    parts[n++] = line;
    for (; *line; line++) {
        if (*line == '|') {
            *line = '\0';
            if (n == max) return max + 1;
            parts[n++] = line + 1;
        }
    }
    return n;
}

static int find_edit(Metafile *m, const char *name)
{
    int i;
    for (i = 0; i < m->nedits; i++)
        if (strcmp(m->edits[i].name, name) == 0) return i;
    return -1;
}

static int find_layout(Metafile *m, const char *name)
{
    int i;
    for (i = 0; i < m->nlayouts; i++)
        if (strcmp(m->layouts[i].name, name) == 0) return i;
    return -1;
}

/* Gives 0 for a good line, else the parsing failed. */
static int parse_line(Metafile *m, char *line)
{
    char *p[64];
    int n = split(line, p, 64), i;

    if (strcmp(p[0], "LAYOUT") == 0 && n == 3 && atoi(p[2]) > 0) {
        m->layouts = grow(m->layouts, m->nlayouts, sizeof(Layout));
        copy_name(m->layouts[m->nlayouts].name, p[1]);
        m->layouts[m->nlayouts++].length = atoi(p[2]);
        return 0;
    }
    if (strcmp(p[0], "FIELD") == 0 && n == 4 && m->nlayouts > 0 && atoi(p[2]) > 0
        && atoi(p[3]) > 0 && atoi(p[3]) < TEXT_LEN * 4) {
        Layout *l = &m->layouts[m->nlayouts - 1];
        l->fields = grow(l->fields, l->nfields, sizeof(Field));
        copy_name(l->fields[l->nfields].name, p[1]);
        l->fields[l->nfields].start = atoi(p[2]);
        l->fields[l->nfields++].length = atoi(p[3]);
        return 0;
    }
    if (strcmp(p[0], "EDIT") == 0 && n == 7 && (strcmp(p[2], "E") == 0 || strcmp(p[2], "W") == 0) && *p[4]) {
        Edit *e;
        char *field;
        int rule = strcmp(p[3], "REQUIRED") == 0 ? RULE_REQUIRED : strcmp(p[3], "NUMERIC") == 0 ? RULE_NUMERIC
                 : strcmp(p[3], "VALUES") == 0 ? RULE_VALUES : -1;
        if (rule < 0) return 1;
        m->edits = grow(m->edits, m->nedits, sizeof(Edit));
        e = &m->edits[m->nedits++];
        copy_name(e->name, p[1]);
        e->type = p[2][0];
        e->rule = rule;
        snprintf(e->arg, TEXT_LEN, "%s", p[5]);
        snprintf(e->text, TEXT_LEN, "%s", p[6]);
        for (field = strtok(p[4], ","); field; field = strtok(NULL, ",")) {
            if (e->nfields == 64) return 1;
            e->fields = grow(e->fields, e->nfields, NAME_LEN);
            copy_name(e->fields[e->nfields++], field);
        }
        return 0;
    }
    if (strcmp(p[0], "SET") == 0 && n >= 3 && n <= 64) {
        EditSet *s;
        m->sets = grow(m->sets, m->nsets, sizeof(EditSet));
        s = &m->sets[m->nsets++];
        copy_name(s->name, p[1]);
        for (i = 2; i < n; i++) {
            int edit = find_edit(m, p[i]);
            if (edit < 0) return 1;
            s->entries = grow(s->entries, s->size, sizeof(SetEntry));
            s->entries[s->size++].edit = edit;
        }
        return 0;
    }
    return 1;
}

int EEx_Init(int *mfID, const char *path, void *ver, void *owner, void *funcptr)
{
    char line[4096], detail[TEXT_LEN];
    int slot, lineno = 0;
    Metafile *m;
    FILE *f;
    (void)ver; (void)owner; (void)funcptr;

    for (slot = 0; slot < MAX_IDS && metafiles[slot]; slot++) {}
    if (slot == MAX_IDS) return fail(ERR_ID, "EEx_Init", "no free metafile id");
    f = path ? fopen(path, "r") : NULL;
    if (!f) return fail(ERR_OPEN, "EEx_Init", path);
    m = calloc(1, sizeof(Metafile));
    m->layout = m->pass_layout = -1;
    while (fgets(line, sizeof line, f)) {
        lineno++;
        line[strcspn(line, "\r\n")] = '\0';
        if (line[0] == '\0' || line[0] == '#') continue;
        if (parse_line(m, line) != 0) {
            fclose(f);
            free_metafile(m);
            snprintf(detail, sizeof detail, "line %d", lineno);
            return fail(ERR_MALFORMED, "EEx_Init", detail);
        }
    }
    fclose(f);
    metafiles[slot] = m;
    *mfID = slot + 1;
    return 0;
}

int EEx_Exit(int mfID)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_Exit", NULL);
    free_metafile(m);
    metafiles[mfID - 1] = NULL;
    return 0;
}

int EEx_GetRecordLayoutCount(int mfID, int *count)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_GetRecordLayoutCount", NULL);
    *count = m->nlayouts;
    return 0;
}

int EEx_GetRecordLayoutName(int mfID, int i, char *name, int *size)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_GetRecordLayoutName", NULL);
    if (i < 0 || i >= m->nlayouts) return fail(ERR_INDEX, "EEx_GetRecordLayoutName", NULL);
    strcpy(name, m->layouts[i].name);
    *size = m->layouts[i].length;
    return 0;
}

int EEx_GetRecordLayoutInit(int mfID, const char *recordname, int *numflds)
{
    Metafile *m = get(mfID);
    int l;
    if (!m) return fail(ERR_ID, "EEx_GetRecordLayoutInit", NULL);
    l = find_layout(m, recordname);
    if (l < 0) return fail(ERR_LAYOUT, "EEx_GetRecordLayoutInit", recordname);
    m->pass_layout = l;
    m->pass_next = 0;
    *numflds = m->layouts[l].nfields;
    return 0;
}

/* A field's handle is (layout + 1) * 10000 + field index. */
int EEx_GetRecordLayoutField(int mfID, int *startpos, int *local_num, char *stdname, char *localname,
                             char *type, char *title, int *length, int *handle)
{
    Metafile *m = get(mfID);
    Field *f;
    if (!m) return fail(ERR_ID, "EEx_GetRecordLayoutField", NULL);
    if (m->pass_layout < 0 || m->pass_next >= m->layouts[m->pass_layout].nfields)
        return fail(ERR_PASS, "EEx_GetRecordLayoutField", NULL);
    f = &m->layouts[m->pass_layout].fields[m->pass_next];
    *startpos = f->start;
    *local_num = m->pass_next + 1;
    strcpy(stdname, f->name);
    strcpy(localname, f->name);
    strcpy(title, f->name);
    strcpy(type, "C");
    *length = f->length;
    *handle = (m->pass_layout + 1) * 10000 + m->pass_next;
    m->pass_next++;
    return 0;
}

int EEx_FreeRecordLayout(int mfID, const char *recordname)
{
    Metafile *m = get(mfID);
    (void)recordname;
    if (!m) return fail(ERR_ID, "EEx_FreeRecordLayout", NULL);
    m->pass_layout = -1;
    return 0;
}

int EEx_FieldOptions(int mfID, int handle, int *options)
{
    Metafile *m = get(mfID);
    int l = handle / 10000 - 1, i = handle % 10000;
    if (!m) return fail(ERR_ID, "EEx_FieldOptions", NULL);
    if (l < 0 || l >= m->nlayouts || i >= m->layouts[l].nfields) return fail(ERR_FIELD, "EEx_FieldOptions", NULL);
    m->layouts[l].fields[i].noskip = (*options & 4) != 0;
    return 0;
}

int EEx_GetEditSetCount(int mfID, int *count)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_GetEditSetCount", NULL);
    *count = m->nsets;
    return 0;
}

int EEx_GetEditSetName(int mfID, int index, char *name)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_GetEditSetName", NULL);
    if (index < 0 || index >= m->nsets) return fail(ERR_INDEX, "EEx_GetEditSetName", NULL);
    strcpy(name, m->sets[index].name);
    return 0;
}

/* A set's handle is its index + 1, so 0 is never a set. */
int EEx_LoadEditSet(int mfID, unsigned *handle, const char *name, int *status, int memflag)
{
    Metafile *m = get(mfID);
    int i;
    (void)memflag;
    if (!m) return fail(ERR_ID, "EEx_LoadEditSet", NULL);
    for (i = 0; i < m->nsets; i++) {
        if (strcmp(m->sets[i].name, name) == 0) {
            m->sets[i].loaded = 1;
            *handle = i + 1;
            *status = 0;
            return 0;
        }
    }
    return fail(ERR_SET, "EEx_LoadEditSet", name);
}

static EditSet *get_set(Metafile *m, unsigned handle)
{
    return (handle >= 1 && handle <= (unsigned)m->nsets && m->sets[handle - 1].loaded) ? &m->sets[handle - 1] : NULL;
}

static SetEntry *get_entry(Metafile *m, int handle, int index, const char *function, int *status)
{
    EditSet *s;
    *status = 0;
    if (!m) { *status = fail(ERR_ID, function, NULL); return NULL; }
    s = get_set(m, (unsigned)handle);
    if (!s) { *status = fail(ERR_HANDLE, function, NULL); return NULL; }
    if (index < 0 || index >= s->size) { *status = fail(ERR_INDEX, function, NULL); return NULL; }
    return &s->entries[index];
}

int EEx_GetEditSetSize(int mfID, int edsethnd, int *numedits)
{
    Metafile *m = get(mfID);
    EditSet *s;
    if (!m) return fail(ERR_ID, "EEx_GetEditSetSize", NULL);
    s = get_set(m, (unsigned)edsethnd);
    if (!s) return fail(ERR_HANDLE, "EEx_GetEditSetSize", NULL);
    *numedits = s->size;
    return 0;
}

int EEx_GetEditName(int mfID, int edsethnd, int editIndex, char *name)
{
    Metafile *m = get(mfID);
    int status;
    SetEntry *e = get_entry(m, edsethnd, editIndex, "EEx_GetEditName", &status);
    if (!e) return status;
    strcpy(name, m->edits[e->edit].name);
    return 0;
}

int EEx_EditOptions(int mfID, unsigned SetHnd, int EditIndex, int *EditOption)
{
    Metafile *m = get(mfID);
    int status;
    SetEntry *e = get_entry(m, (int)SetHnd, EditIndex, "EEx_EditOptions", &status);
    if (!e) return status;
    e->dontrun = (*EditOption & 1) != 0;
    return 0;
}

int EEx_GetEditCounts(int mfID, int edsethnd, int editIndex, int *fields, int *errors, int *warnings, int *skipped)
{
    Metafile *m = get(mfID);
    int status;
    SetEntry *e = get_entry(m, edsethnd, editIndex, "EEx_GetEditCounts", &status);
    if (!e) return status;
    *fields = m->edits[e->edit].nfields;
    *errors = e->errors;
    *warnings = e->warns;
    *skipped = e->skips;
    return 0;
}

int EEx_AllocRecord(int mfID, int size, int *handle)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_AllocRecord", NULL);
    free(m->record);
    m->record = calloc(size > 0 ? size + 1 : 1, 1);
    m->recsize = size > 0 ? size : 0;
    memset(m->record, ' ', m->recsize);
    *handle = 1;
    return 0;
}

int EEx_InitRecordLayout(int mfID, int handle, const char *record_name)
{
    Metafile *m = get(mfID);
    int l;
    if (!m) return fail(ERR_ID, "EEx_InitRecordLayout", NULL);
    if (handle != 1 || !m->record) return fail(ERR_RECORD, "EEx_InitRecordLayout", NULL);
    l = find_layout(m, record_name);
    if (l < 0) return fail(ERR_LAYOUT, "EEx_InitRecordLayout", record_name);
    m->layout = l;
    free(m->failed);
    m->failed = calloc(m->layouts[l].nfields + 1, sizeof(int));
    return 0;
}

int EEx_UpdateRecord(int mfID, int handle, const char *recordData)
{
    Metafile *m = get(mfID);
    size_t n;
    if (!m) return fail(ERR_ID, "EEx_UpdateRecord", NULL);
    if (handle != 1 || !m->record) return fail(ERR_RECORD, "EEx_UpdateRecord", NULL);
    n = strlen(recordData);
    if (n > (size_t)m->recsize) n = m->recsize;
    memset(m->record, ' ', m->recsize);
    memcpy(m->record, recordData, n);
    if (m->failed) memset(m->failed, 0, m->layouts[m->layout].nfields * sizeof(int));
    return 0;
}

static int layout_field(Metafile *m, const char *name)
{
    int i;
    if (m->layout < 0) return -1;
    for (i = 0; i < m->layouts[m->layout].nfields; i++)
        if (strcmp(m->layouts[m->layout].fields[i].name, name) == 0) return i;
    return -1;
}

/* Copies the field's value in the current record, clipped to the record. */
static void field_value(Metafile *m, int field, char *value)
{
    Field *f = &m->layouts[m->layout].fields[field];
    int start = f->start - 1, n = f->length;
    if (start > m->recsize) start = m->recsize;
    if (start + n > m->recsize) n = m->recsize - start;
    memcpy(value, m->record + start, n);
    value[n] = '\0';
}

static char *trim(char *s)
{
    char *end;
    while (*s == ' ') s++;
    end = s + strlen(s);
    while (end > s && end[-1] == ' ') *--end = '\0';
    return s;
}

static int is_code(const char *codes, const char *value)
{
    char list[TEXT_LEN], *code;
    snprintf(list, sizeof list, "%s", codes);
    for (code = strtok(list, " "); code; code = strtok(NULL, " "))
        if (strcmp(code, value) == 0) return 1;
    return 0;
}

/* Gives 1 when the edit fails on the current record. */
static int edit_fails(Metafile *m, Edit *e, const int *fields)
{
    char buffer[TEXT_LEN * 4], *value;
    const char *c;
    int i;
    for (i = 0; i < e->nfields; i++) {
        field_value(m, fields[i], buffer);
        value = trim(buffer);
        if (e->rule == RULE_REQUIRED && *value == '\0') return 1;
        if (e->rule == RULE_NUMERIC)
            for (c = value; *c; c++)
                if (!isdigit((unsigned char)*c)) return 1;
        if (e->rule == RULE_VALUES) return !is_code(e->arg, value);
    }
    return 0;
}

int EEx_RunBatch(int mfID, unsigned SetHnd, int option, int *error_from_edit, void *objptr, void *funcptr)
{
    Metafile *m = get(mfID);
    EditSet *s;
    int i, k, fields[64];
    char buffer[TEXT_LEN * 4];
    (void)objptr; (void)funcptr;
    if (!m) return fail(ERR_ID, "EEx_RunBatch", NULL);
    s = get_set(m, SetHnd);
    if (!s) return fail(ERR_HANDLE, "EEx_RunBatch", NULL);
    if (m->layout < 0) return fail(ERR_RECORD, "EEx_RunBatch", NULL);
    m->nmessages = 0;
    for (i = 0; i < s->size; i++) {
        SetEntry *entry = &s->entries[i];
        Edit *e = &m->edits[entry->edit];
        int blank = 1, noskip = 0, failedbefore = 0;
        for (k = 0; k < e->nfields; k++) {
            fields[k] = layout_field(m, e->fields[k]);
            if (fields[k] < 0) return fail(ERR_EDIT_FIELD, "EEx_RunBatch", e->fields[k]);
            field_value(m, fields[k], buffer);
            if (*trim(buffer)) blank = 0;
            noskip |= m->layouts[m->layout].fields[fields[k]].noskip;
            failedbefore |= m->failed[fields[k]];
        }
        if (entry->dontrun || ((option & 1) && blank && !noskip) || ((option & 2) && failedbefore)) {
            entry->skips++;
            continue;
        }
        if (!edit_fails(m, e, fields)) continue;
        for (k = 0; k < e->nfields; k++) m->failed[fields[k]] = 1;
        if (e->type == 'E') entry->errors++;
        else entry->warns++;
        if (e->type == 'W' && (option & 4)) continue;
        m->messages = grow(m->messages, m->nmessages, sizeof(Message));
        m->messages[m->nmessages].set = (int)SetHnd;
        m->messages[m->nmessages].entry = i;
        m->messages[m->nmessages++].type = e->type;
    }
    *error_from_edit = m->nmessages;
    return 0;
}

int EEx_GetMessageCount(int mfID, int *count)
{
    Metafile *m = get(mfID);
    if (!m) return fail(ERR_ID, "EEx_GetMessageCount", NULL);
    *count = m->nmessages;
    return 0;
}

static Message *get_message(Metafile *m, int number, const char *function, int *status)
{
    *status = 0;
    if (!m) { *status = fail(ERR_ID, function, NULL); return NULL; }
    if (number < 1 || number > m->nmessages) { *status = fail(ERR_MESSAGE, function, NULL); return NULL; }
    return &m->messages[number - 1];
}

int EEx_GetEditSetHandle(int mfID, int msg_index_no, int *edsethnd, int *edit_index)
{
    int status;
    Message *msg = get_message(get(mfID), msg_index_no, "EEx_GetEditSetHandle", &status);
    if (!msg) return status;
    *edsethnd = msg->set;
    *edit_index = msg->entry;
    return 0;
}

int EEx_GetMessageText(int mfID, char *msgtype, int msg_index_no, char *pbuf, int buf_size)
{
    Metafile *m = get(mfID);
    int status;
    Message *msg = get_message(m, msg_index_no, "EEx_GetMessageText", &status);
    if (!msg) return status;
    msgtype[0] = msg->type;
    msgtype[1] = '\0';
    snprintf(pbuf, buf_size, "%s", m->edits[m->sets[msg->set - 1].entries[msg->entry].edit].text);
    return 0;
}

/* Replaces %S<n>, %C<n> and %V<n> with the name, start column and value of the edit's n-th field. */
int EEx_GetEditInfo(int mfID, int edsethnd, int editIndex, const char *fmt, char *pbuf, int buf_size)
{
    Metafile *m = get(mfID);
    char out[TEXT_LEN * 8], value[TEXT_LEN * 4];
    int status, len = 0;
    SetEntry *entry = get_entry(m, edsethnd, editIndex, "EEx_GetEditInfo", &status);
    Edit *e;
    if (!entry) return status;
    e = &m->edits[entry->edit];
    while (*fmt && len < (int)sizeof out - 1) {
        if (fmt[0] == '%' && strchr("SCV", fmt[1]) && isdigit((unsigned char)fmt[2])) {
            char kind = fmt[1];
            int n = (int)strtol(fmt + 2, (char **)&fmt, 10), field;
            if (n < 1 || n > e->nfields) return fail(ERR_INDEX, "EEx_GetEditInfo", NULL);
            field = layout_field(m, e->fields[n - 1]);
            if (field < 0) return fail(ERR_EDIT_FIELD, "EEx_GetEditInfo", e->fields[n - 1]);
            if (kind == 'S') snprintf(value, sizeof value, "%s", e->fields[n - 1]);
            else if (kind == 'C') snprintf(value, sizeof value, "%d", m->layouts[m->layout].fields[field].start);
            else field_value(m, field, value);
            len += snprintf(out + len, sizeof out - len, "%s", value);
            if (len >= (int)sizeof out) len = sizeof out - 1;
        } else {
            out[len++] = *fmt++;
        }
    }
    out[len] = '\0';
    snprintf(pbuf, buf_size, "%s", out);
    return 0;
}

int EEx_GetVersion(char *verBuffer, unsigned bufferLen)
{
    snprintf(verBuffer, bufferLen, "stand-in 1.0");
    return 0;
}

int EEerr_GetEngineErrorMessage(int error_no, char *err_msg, int msg_length, char *func_name, int name_length)
{
    if (error_no < 1 || error_no >= ERR_LAST) return 1;
    if (*last_detail)
        snprintf(err_msg, msg_length, "%s: %s", reasons[error_no], last_detail);
    else
        snprintf(err_msg, msg_length, "%s", reasons[error_no]);
    snprintf(func_name, name_length, "%s", last_function);
    return 0;
}
