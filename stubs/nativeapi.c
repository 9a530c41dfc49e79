/* Stand-in for the native runtime's "prapi" module and the document-reading device behind it.
   Not the real runtime: it simulates two devices, keeps trees (variants), reads and writes
   documents in one XML text form, and logs each device action for the tests.
   Built with gcc into libnativeapi.so by the test and example builds. */
#include <errno.h>
#include <pthread.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

enum { GETDEVICELIST = 0x20080001, USEDEVICE, SETEVENTFUNCTION, WAIT, GETSTATUS, LOADDOCUMENTFROMMEM,
       SET_STATUS_LED, BLINK_LED, POWER_SUSPEND, POWER_WAKEUP, POWER_SEARCH_STOP, CLOSE_CARDREADER,
       GETDEVICEINFO = 0x2008c003, SAVEDOCUMENTTOMEM = 0x200800b6, MERGEDOCUMENTS = 0x200800c8,
       GLOBALREALLOC = 0x10020000, REFVARIANT, LEAVEVARIANT, GETCHILD, GETITEMBYPATH, NCHILDREN, GETVALUE };
enum { T_NONE, T_INT, T_STR, T_INTS };
#define HWC_STATUSLED -803209206
#define ECARDREADER_NAME -803209214

typedef struct node {
    int tag, type, ival, nints, nkids, refs;
    char *str;
    int *ints;
    struct node **kids;
} node;

typedef void (*evfunc)(int, int, int, void *);
typedef struct prop { char *name, *value; struct prop *next; } prop;
typedef struct module { prop *props; int dev; evfunc func; void *param; struct module *next; } module;

static const struct device {
    const char *name;
    int nreaders;
    struct { int type; const char *name; } readers[3];
    int nleds, leds[5];
} devices[2] = {
    { "Simulated reader A", 3, { { 1, "RFID reader A" }, { 2, "Contact reader A" }, { 3, "MS Reader" } },
      5, { 2, 3, 129, 16, 192 } },
    { "Simulated reader B", 1, { { 1, "RFID reader B" } }, 0, { 0 } },
};

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static module *modules;
static char *actions, *taken;
static __thread char lasterr[256];

static int fail(int code, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(lasterr, sizeof lasterr, fmt, ap);
    va_end(ap);
    return code;
}

const char *gx_lasterror(void) { return lasterr; }

/* ---- properties ---- */
static prop **findprop(module *m, const char *name)
{
    prop **p = &m->props;
    while (*p && strcmp((*p)->name, name)) p = &(*p)->next;
    return p;
}

static void setprop(module *m, const char *name, const char *value)
{
    prop **p = findprop(m, name);
    if (!*p) {
        *p = calloc(1, sizeof(prop));
        (*p)->name = strdup(name);
    }
    free((*p)->value);
    (*p)->value = strdup(value);
}

static const char *getprop(module *m, const char *name)
{
    prop *p = *findprop(m, name);
    return p ? p->value : "";
}

int gx_setprop(module *m, const char *name, const char *value)
{
    pthread_mutex_lock(&lock);
    setprop(m, name, value);
    pthread_mutex_unlock(&lock);
    return 0;
}

const char *gx_getprop(module *m, const char *name)
{
    pthread_mutex_lock(&lock);
    const char *v = getprop(m, name);
    pthread_mutex_unlock(&lock);
    return v;
}

/* ---- modules ---- */
int gx_open(const char *name, const char *group, module **out)
{
    FILE *f = NULL;
    char line[1024];
    if (strcmp(name, "prapi")) return fail(ENOENT, "no module '%s'", name);
    if (strcmp(group, "default") && !(f = fopen(group, "r")))
        return fail(ENOENT, "cannot open properties file '%s'", group);
    module *m = calloc(1, sizeof(module));
    m->dev = -1;
    setprop(m, "api_version", "1.0.0");
    while (f && fgets(line, sizeof line, f)) {
        char *eq = strchr(line, '=');
        line[strcspn(line, "\r\n")] = 0;
        if (!eq) continue;
        *eq = 0;
        setprop(m, line, eq + 1);
    }
    if (f) fclose(f);
    pthread_mutex_lock(&lock);
    m->next = modules;
    modules = m;
    pthread_mutex_unlock(&lock);
    *out = m;
    return 0;
}

int gx_close(module *m)
{
    pthread_mutex_lock(&lock);
    module **p = &modules;
    while (*p != m) p = &(*p)->next;
    *p = m->next;
    pthread_mutex_unlock(&lock);
    while (m->props) {
        prop *n = m->props->next;
        free(m->props->name);
        free(m->props->value);
        free(m->props);
        m->props = n;
    }
    free(m);
    return 0;
}

/* ---- trees ---- */
static node *mk(int tag, int type)
{
    node *n = calloc(1, sizeof(node));
    n->tag = tag;
    n->type = type;
    n->refs = 1;
    return n;
}

static node *add(node *parent, node *kid) /* the parent takes over the kid's reference */
{
    parent->kids = realloc(parent->kids, ++parent->nkids * sizeof(node *));
    parent->kids[parent->nkids - 1] = kid;
    return kid;
}

static node *mkint(int tag, int v) { node *n = mk(tag, T_INT); n->ival = v; return n; }
static node *mkstr(int tag, const char *s) { node *n = mk(tag, T_STR); n->str = strdup(s); return n; }

static void leave(node *n)
{
    if (!n || --n->refs) return;
    for (int i = 0; i < n->nkids; i++) leave(n->kids[i]);
    free(n->kids);
    free(n->str);
    free(n->ints);
    free(n);
}

static node *find(node *n, int hasD, int d, int hasV, int v, int x)
{
    for (int i = 0; n && i < n->nkids; i++) {
        node *k = n->kids[i];
        if ((!hasD || k->tag == d) && (!hasV || (k->type == T_INT && k->ival == v)) && x-- == 0) return k;
    }
    return NULL;
}

static int bypath(node *n, const char *path, node **out)
{
    char *copy = strdup(path), *segsave, *toksave;
    int rc = 0;
    for (char *seg = strtok_r(copy, "/", &segsave); seg && !rc; seg = strtok_r(NULL, "/", &segsave)) {
        int hasD = 0, d = 0, hasV = 0, v = 0, x = 0;
        for (char *tok = strtok_r(seg, ",", &toksave); tok; tok = strtok_r(NULL, ",", &toksave)) {
            if (!strcmp(tok, "C") || !strcmp(tok, "L")) continue;
            if (!strncmp(tok, "D=", 2)) hasD = 1, d = atoi(tok + 2);
            else if (!strncmp(tok, "V=", 2)) hasV = 1, v = atoi(tok + 2);
            else if (!strncmp(tok, "X=", 2)) x = atoi(tok + 2);
            else { rc = fail(EINVAL, "bad path segment '%s'", tok); break; }
        }
        if (!rc && !(n = find(n, hasD, d, hasV, v, x))) rc = fail(ENOENT, "'%s' not found", path);
    }
    free(copy);
    if (!rc) (*out = n)->refs++;
    return rc;
}

/* ---- documents: <v id=".." int=".."|str=".."|ints=".. ..">sub-nodes</v> ---- */
typedef struct { char *p; size_t len, cap; } buf;

static void put(buf *b, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    int n = vsnprintf(NULL, 0, fmt, ap);
    va_end(ap);
    if (b->len + n + 8 > b->cap) b->p = realloc(b->p, b->cap = 2 * (b->len + n + 8));
    va_start(ap, fmt);
    vsnprintf(b->p + b->len, n + 1, fmt, ap);
    va_end(ap);
    b->len += n;
}

static void write_node(buf *b, node *n)
{
    put(b, "<v id=\"%d\"", n->tag);
    if (n->type == T_INT) put(b, " int=\"%d\"", n->ival);
    if (n->type == T_STR) {
        put(b, " str=\"");
        for (char *s = n->str; *s; s++)
            put(b, *s == '&' ? "&amp;" : *s == '<' ? "&lt;" : *s == '>' ? "&gt;" : *s == '"' ? "&quot;" : "%c", *s);
        put(b, "\"");
    }
    if (n->type == T_INTS) {
        put(b, " ints=\"");
        for (int i = 0; i < n->nints; i++) put(b, i ? " %d" : "%d", n->ints[i]);
        put(b, "\"");
    }
    if (!n->nkids) { put(b, "/>"); return; }
    put(b, ">");
    for (int i = 0; i < n->nkids; i++) write_node(b, n->kids[i]);
    put(b, "</v>");
}

static void skipws(const char **s) { while (**s == ' ' || **s == '\t' || **s == '\r' || **s == '\n') (*s)++; }

static char *unescape(const char *s, size_t len)
{
    static const char *ent[] = { "&amp;", "&lt;", "&gt;", "&quot;" }, chr[] = "&<>\"";
    char *out = malloc(len + 1), *o = out;
    for (const char *e = s + len; s < e;) {
        int i = 0;
        while (i < 4 && strncmp(s, ent[i], strlen(ent[i]))) i++;
        if (i < 4) *o++ = chr[i], s += strlen(ent[i]);
        else *o++ = *s++;
    }
    *o = 0;
    return out;
}

static node *parse_node(const char **s)
{
    skipws(s);
    if (strncmp(*s, "<v", 2)) return NULL;
    *s += 2;
    node *n = mk(0, T_NONE);
    for (;;) {
        skipws(s);
        if (**s == '/' || **s == '>') break;
        const char *name = *s, *eq = strchr(name, '=');
        if (!eq || eq[1] != '"' || !strchr(eq + 2, '"')) { leave(n); return NULL; }
        const char *val = eq + 2, *end = strchr(val, '"');
        char *v = unescape(val, end - val);
        size_t nl = eq - name;
        if (nl == 2 && !strncmp(name, "id", 2)) n->tag = atoi(v);
        else if (nl == 3 && !strncmp(name, "int", 3)) n->type = T_INT, n->ival = atoi(v);
        else if (nl == 3 && !strncmp(name, "str", 3)) n->type = T_STR, n->str = v, v = NULL;
        else if (nl == 4 && !strncmp(name, "ints", 4)) {
            char *p = v, *q;
            n->type = T_INTS;
            n->ints = calloc(end - val + 1, sizeof(int));
            for (long x = strtol(p, &q, 10); q != p; x = strtol(p = q, &q, 10)) n->ints[n->nints++] = (int)x;
        } else { free(v); leave(n); return NULL; }
        free(v);
        *s = end + 1;
    }
    if (**s == '/') {
        if ((*s)[1] != '>') { leave(n); return NULL; }
        *s += 2;
        return n;
    }
    (*s)++;
    for (;;) {
        skipws(s);
        if (!strncmp(*s, "</v>", 4)) { *s += 4; return n; }
        node *k = parse_node(s);
        if (!k) { leave(n); return NULL; }
        add(n, k);
    }
}

static node *merge(node *a, node *b)
{
    node *r = mk(a->tag, T_NONE);
    for (int i = 0; i < a->nkids; i++) {
        node *k = a->kids[i], *other = find(b, 1, k->tag, 0, 0, 0), *j;
        if (!other) { k->refs++; add(r, k); continue; }
        j = add(r, mk(k->tag, T_NONE));
        for (int n = 0; n < k->nkids; n++) (k->kids[n]->refs++, add(j, k->kids[n]));
        for (int n = 0; n < other->nkids; n++) (other->kids[n]->refs++, add(j, other->kids[n]));
    }
    for (int i = 0; i < b->nkids; i++)
        if (!find(a, 1, b->kids[i]->tag, 0, 0, 0)) (b->kids[i]->refs++, add(r, b->kids[i]));
    return r;
}

/* ---- the device ---- */
static void action(module *m, const char *fmt, ...)
{
    char line[512];
    va_list ap;
    va_start(ap, fmt);
    int n = snprintf(line, sizeof line, "%s: ", devices[m->dev].name);
    vsnprintf(line + n, sizeof line - n, fmt, ap);
    va_end(ap);
    fprintf(stderr, "%s\n", line);
    size_t len = actions ? strlen(actions) : 0;
    actions = realloc(actions, len + strlen(line) + 2);
    sprintf(actions + len, "%s\n", line);
}

/* Hands the device-action log to a test and clears it. */
const char *stub_takelog(void)
{
    pthread_mutex_lock(&lock);
    free(taken);
    taken = actions ? actions : strdup("");
    actions = NULL;
    pthread_mutex_unlock(&lock);
    return taken;
}

static node *devinfo(const struct device *d)
{
    node *root = mk(0, T_NONE), *dev = add(root, mkstr(0, d->name)), *hw;
    for (int i = 0; i < d->nreaders; i++) {
        node *r = add(dev, mkint(0, d->readers[i].type));
        if (d->readers[i].type != 3) add(r, mkstr(ECARDREADER_NAME, d->readers[i].name));
    }
    hw = add(dev, mkint(0, 0));
    if (d->nleds) {
        node *l = add(hw, mk(HWC_STATUSLED, T_INTS));
        l->ints = malloc(d->nleds * sizeof(int));
        memcpy(l->ints, d->leds, (l->nints = d->nleds) * sizeof(int));
    }
    return root;
}

/* Fires a device event to every open module whose "event_filter" has its bit, as the hardware would. */
void stub_fire(int event, int param1, int param2)
{
    struct { evfunc f; void *p; } to[64];
    int n = 0;
    pthread_mutex_lock(&lock);
    for (module *m = modules; m && n < 64; m = m->next)
        if (m->func && event >= 0 && event < 32 && (atoi(getprop(m, "event_filter")) >> event & 1))
            to[n].f = m->func, to[n++].p = m->param;
    pthread_mutex_unlock(&lock);
    for (int i = 0; i < n; i++) to[i].f(event, param1, param2, to[i].p);
}

/* ---- the call entry: m is NULL for a direct call ---- */
static int call(module *m, int code, void *parm)
{
    switch (code) {
    case GLOBALREALLOC: {
        struct { void *Buffer; int Size; } *p = parm;
        if (p->Size) p->Buffer = realloc(p->Buffer, p->Size);
        else free(p->Buffer), p->Buffer = NULL;
        return 0;
    }
    case REFVARIANT: (*(node **)parm)->refs++; return 0;
    case LEAVEVARIANT: leave(*(node **)parm); return 0;
    case GETCHILD: {
        struct { node *Parent; int Flags, Id, Index; node *Target; } *p = parm;
        if (p->Flags != 2 && p->Flags != 4) return fail(EINVAL, "bad flags %d", p->Flags);
        if (!(p->Target = find(p->Parent, p->Flags == 4, p->Id, 0, 0, p->Index)))
            return fail(ENOENT, "no child %d/%d", p->Id, p->Index);
        p->Target->refs++;
        return 0;
    }
    case GETITEMBYPATH: {
        struct { node *Parent; const char *Path; node *Target; } *p = parm;
        return bypath(p->Parent, p->Path, &p->Target);
    }
    case NCHILDREN: {
        struct { node *Variant; int N; } *p = parm;
        p->N = p->Variant->nkids;
        return 0;
    }
    case GETVALUE: {
        struct { node *Variant; int Type, Value; void *Data; } *p = parm;
        node *n = p->Variant;
        if (n->type != p->Type) return fail(EINVAL, "the value is not of type %d", p->Type);
        p->Value = n->type == T_INT ? n->ival : n->nints;
        p->Data = n->type == T_STR ? (void *)n->str : (void *)n->ints;
        return 0;
    }
    case SAVEDOCUMENTTOMEM: {
        struct { void **Buffer; int *Buflen; int FileType; node *Doc; } *p = parm;
        buf b = { 0 };
        if (p->FileType != 1 && p->FileType != 2 && p->FileType != 4 && p->FileType != 5)
            return fail(EINVAL, "unknown file format %d", p->FileType);
        write_node(&b, p->Doc);
        memset(b.p + b.len, 0, 4);
        *p->Buffer = b.p;
        *p->Buflen = (int)b.len + (p->FileType == 1 || p->FileType == 5 ? 4 : 0);
        return 0;
    }
    case MERGEDOCUMENTS: {
        struct { node *Doc1, *Doc2; int Relation; node *NDoc; } *p = parm;
        p->NDoc = merge(p->Doc1, p->Doc2);
        return 0;
    }
    }
    if (!m) return fail(ENOSYS, "unknown direct call 0x%x", code);
    switch (code) {
    case GETDEVICELIST: {
        struct { char **Devices; int DevicesCount; void *Calibrated; } *p = parm;
        size_t size = 2 * sizeof(char *);
        for (int i = 0; i < 2; i++) size += strlen(devices[i].name) + 1;
        p->Devices = malloc(size);
        char *s = (char *)(p->Devices + 2);
        for (int i = 0; i < 2; i++) s = stpcpy(p->Devices[i] = s, devices[i].name) + 1;
        p->DevicesCount = 2;
        return 0;
    }
    case USEDEVICE: {
        struct { const char *Device; int Mode; } *p = parm;
        if (p->Mode == 0) {
            if (m->dev < 0) return fail(EINVAL, "no device in use");
            m->dev = -1;
            return 0;
        }
        for (int i = 0; i < 2; i++)
            if (!p->Device || !*p->Device || !strcmp(p->Device, devices[i].name)) return m->dev = i, 0;
        return fail(ENODEV, "no device '%s'", p->Device);
    }
    case SETEVENTFUNCTION: {
        struct { evfunc Func; void *Param; } *p = parm;
        m->func = p->Func;
        m->param = p->Param;
        return 0;
    }
    case WAIT: return 0;
    case GETSTATUS: ((int *)parm)[1] = 0; return 0;
    case LOADDOCUMENTFROMMEM: {
        struct { const char *Buffer; int BufLen; node *Doc; } *p = parm;
        char *text = strndup(p->Buffer, p->BufLen);
        const char *s = text;
        node *doc = parse_node(&s);
        if (doc) skipws(&s);
        if (doc && *s) leave(doc), doc = NULL;
        free(text);
        if (!doc) return fail(EINVAL, "malformed document");
        p->Doc = doc;
        return 0;
    }
    }
    if (m->dev < 0) return fail(ENODEV, "no device in use");
    const struct device *d = &devices[m->dev];
    switch (code) {
    case GETDEVICEINFO: *(node **)parm = devinfo(d); return 0;
    case CLOSE_CARDREADER: {
        const char *name = *(const char **)parm;
        for (int i = 0; i < d->nreaders; i++)
            if (!strcmp(d->readers[i].name, name)) { action(m, "cardreader close %s", name); return 0; }
        return fail(ENODEV, "no card reader '%s'", name);
    }
    case SET_STATUS_LED: {
        struct { int LedMask, Color; } *p = parm;
        if (!p->LedMask || p->LedMask & ~((1 << d->nleds) - 1)) return fail(EINVAL, "no LED in mask %d", p->LedMask);
        action(m, "led mask=%d color=%d", p->LedMask, p->Color);
        return 0;
    }
    case BLINK_LED: {
        struct { int Coding, Mask, Type, Iteration, DataLength; int *Data; } *p = parm;
        char sample[256] = "";
        for (int i = 0, n = 0; i < p->DataLength && n < 240; i++) n += sprintf(sample + n, i ? ",%d" : "%d", p->Data[i]);
        action(m, "blink mask=%d color=%d coding=%d sample=%s iteration=%d", p->Mask, p->Type, p->Coding, sample, p->Iteration);
        return 0;
    }
    case POWER_SUSPEND: action(m, "suspend"); return 0;
    case POWER_WAKEUP: action(m, "wakeup"); return 0;
    case POWER_SEARCH_STOP: action(m, "search stop"); return 0;
    }
    return fail(ENOSYS, "unknown call 0x%x", code);
}

int gx_call(module *m, int code, void *parm)
{
    pthread_mutex_lock(&lock);
    int rc = call(m, code, parm);
    pthread_mutex_unlock(&lock);
    return rc;
}
