/* Stand-in for the native geometry wrapper AcGeWrapper.dll that 054's line segments and rays call
 * through DllImport (cdecl). Each entity is one struct holding its kind and two points: a segment
 * keeps its start and end, a ray or line its base point and unit direction. Points and vectors come
 * in as pointers to 2 or 3 doubles; returned points point into the entity (valid until its next
 * call), as the managed side copies them at once. A plane is 9 doubles: origin, u axis, v axis. */
#include <math.h>
#include <stdlib.h>
#include <string.h>

#define EXPORT __attribute__((visibility("default")))

enum { SEG = 0, RAY = 1, LINE = 2 };

typedef struct {
    int kind;
    int dim;
    double p[3];
    double q[3];
    double out[3];
} LinEnt;

static double dot(const double *a, const double *b) { return a[0] * b[0] + a[1] * b[1] + a[2] * b[2]; }
static double len(const double *a) { return sqrt(dot(a, a)); }
static void sub(const double *a, const double *b, double *r) { for (int i = 0; i < 3; i++) r[i] = a[i] - b[i]; }
static void cross(const double *a, const double *b, double *r)
{
    double t[3] = { a[1] * b[2] - a[2] * b[1], a[2] * b[0] - a[0] * b[2], a[0] * b[1] - a[1] * b[0] };
    memcpy(r, t, sizeof t);
}
static void unit(double *a) { double l = len(a); if (l > 0) for (int i = 0; i < 3; i++) a[i] /= l; }

static void load(double *dst, const double *src, int dim)
{
    dst[0] = dst[1] = dst[2] = 0.0;
    if (src) memcpy(dst, src, sizeof(double) * dim);
}

static LinEnt *make(int kind, int dim)
{
    LinEnt *e = (LinEnt *)calloc(1, sizeof(LinEnt));
    e->kind = kind;
    e->dim = dim;
    /* A default entity runs along the x axis from the origin. */
    e->q[0] = 1.0;
    return e;
}

/* Sets the entity from two points (a segment keeps them, a ray or line points from a to b). */
static LinEnt *setPoints(LinEnt *e, const double *a, const double *b)
{
    if (!e) return e;
    load(e->p, a, e->dim);
    load(e->q, b, e->dim);
    if (e->kind != SEG) { sub(e->q, e->p, e->q); unit(e->q); }
    return e;
}

/* Sets the entity from a point and a vector (a segment ends at a + v). */
static LinEnt *setPointVector(LinEnt *e, const double *a, const double *v)
{
    double vv[3];
    if (!e) return e;
    load(e->p, a, e->dim);
    load(vv, v, e->dim);
    if (e->kind == SEG) for (int i = 0; i < 3; i++) e->q[i] = e->p[i] + vv[i];
    else { memcpy(e->q, vv, sizeof vv); unit(e->q); }
    return e;
}

static LinEnt *copyOf(const LinEnt *src, int kind, int dim)
{
    LinEnt *e = make(kind, dim);
    if (src) { memcpy(e, src, sizeof(LinEnt)); e->kind = kind; e->dim = dim; }
    return e;
}

/* Copies another linear entity into e, converting between kinds. */
static LinEnt *assign(LinEnt *e, const LinEnt *o)
{
    double p[3], q[3];
    if (!e || !o) return e;
    memcpy(p, o->p, sizeof p);
    memcpy(q, o->q, sizeof q);
    if (o->kind == SEG && e->kind != SEG) { sub(q, p, q); unit(q); }
    else if (o->kind != SEG && e->kind == SEG) for (int i = 0; i < 3; i++) q[i] = p[i] + q[i];
    memcpy(e->p, p, sizeof p);
    memcpy(e->q, q, sizeof q);
    return e;
}

/* Base point and parameter vector: point(t) = base + t * vec, a segment running from t = 0 to 1. */
static void lineData(const LinEnt *e, double *base, double *vec, double *lo, double *hi)
{
    memcpy(base, e->p, sizeof(double) * 3);
    if (e->kind == SEG) sub(e->q, e->p, vec); else memcpy(vec, e->q, sizeof(double) * 3);
    *lo = e->kind == LINE ? -INFINITY : 0.0;
    *hi = e->kind == SEG ? 1.0 : INFINITY;
}

static double clamp(double t, double lo, double hi) { return t < lo ? lo : t > hi ? hi : t; }

/* ---- 3d line segment ---- */
EXPORT LinEnt *acgelineseg3d_create(void) { return make(SEG, 3); }
EXPORT LinEnt *acgelineseg3d_createCopy(LinEnt *src) { return copyOf(src, SEG, 3); }
EXPORT LinEnt *acgelineseg3d_createPoints(const double *a, const double *b) { return setPoints(make(SEG, 3), a, b); }
EXPORT LinEnt *acgelineseg3d_createPointVector(const double *a, const double *v) { return setPointVector(make(SEG, 3), a, v); }
EXPORT void acgelineseg3d_free(LinEnt *e) { free(e); }
EXPORT LinEnt *acgelineseg3d_setPointPoint(LinEnt *e, const double *a, const double *b) { return setPoints(e, a, b); }
EXPORT LinEnt *acgelineseg3d_setPointVector(LinEnt *e, const double *a, const double *v) { return setPointVector(e, a, v); }
EXPORT LinEnt *acgelineseg3d_assign(LinEnt *e, const LinEnt *o) { return assign(e, o); }
EXPORT double *acgelineseg3d_startPoint(LinEnt *e) { memcpy(e->out, e->p, sizeof e->out); return e->out; }
EXPORT double *acgelineseg3d_endPoint(LinEnt *e) { memcpy(e->out, e->q, sizeof e->out); return e->out; }
EXPORT double *acgelineseg3d_midPoint(LinEnt *e)
{
    for (int i = 0; i < 3; i++) e->out[i] = (e->p[i] + e->q[i]) / 2;
    return e->out;
}
/* The point start + blendCoeff * (end - start). */
EXPORT double *acgelineseg3d_baryComb(LinEnt *e, double blendCoeff)
{
    for (int i = 0; i < 3; i++) e->out[i] = e->p[i] + blendCoeff * (e->q[i] - e->p[i]);
    return e->out;
}
EXPORT double acgelineseg3d_length(LinEnt *e) { double d[3]; sub(e->q, e->p, d); return len(d); }
EXPORT double acgelineseg3d_lengthFromTo(LinEnt *e, double fromParam, double toParam, double tol)
{
    (void)tol;
    return fabs(toParam - fromParam) * acgelineseg3d_length(e);
}
/* The plane through the midpoint perpendicular to the segment. */
EXPORT void acgelineseg3d_getBisector(LinEnt *e, double *plane)
{
    double n[3], u[3], v[3], axis[3] = { 0, 0, 1 };
    if (!e || !plane) return;
    sub(e->q, e->p, n);
    unit(n);
    if (fabs(n[0]) < 1.0 / 64 && fabs(n[1]) < 1.0 / 64) { axis[1] = 1; axis[2] = 0; }
    cross(axis, n, u);
    unit(u);
    cross(n, u, v);
    for (int i = 0; i < 3; i++) { plane[i] = (e->p[i] + e->q[i]) / 2; plane[3 + i] = u[i]; plane[6 + i] = v[i]; }
}
/* The shortest segment between two linear entities (each kept within its range). */
EXPORT LinEnt *acgelineseg3d_setCurveCurve(LinEnt *e, const LinEnt *c1, const LinEnt *c2, double *param1, double *param2, int *success)
{
    double b1[3], v1[3], b2[3], v2[3], lo1, hi1, lo2, hi2, w[3];
    *param1 = *param2 = 0.0;
    *success = 0;
    if (!e || !c1 || !c2) return e;
    lineData(c1, b1, v1, &lo1, &hi1);
    lineData(c2, b2, v2, &lo2, &hi2);
    sub(b1, b2, w);
    double a = dot(v1, v1), b = dot(v1, v2), c = dot(v2, v2), d = dot(v1, w), f = dot(v2, w);
    double den = a * c - b * b, t = 0.0, s;
    if (den > 1e-300 * (a * c)) t = clamp((b * f - c * d) / den, lo1, hi1);
    else if (isinf(lo1) && isinf(hi1)) t = 0.0;
    else t = isinf(lo1) ? hi1 : lo1;
    s = clamp((f + b * t) / c, lo2, hi2);
    t = clamp((b * s - d) / a, lo1, hi1);
    double pa[3], pb[3];
    for (int i = 0; i < 3; i++) { pa[i] = b1[i] + t * v1[i]; pb[i] = b2[i] + s * v2[i]; }
    *param1 = t;
    *param2 = s;
    *success = 1;
    return setPoints(e, pa, pb);
}
/* The perpendicular from a point to a linear entity: from the foot on the curve to the point. */
EXPORT LinEnt *acgelineseg3d_setCurvePoint(LinEnt *e, const LinEnt *curve, const double *point, double *param, int *success)
{
    double b[3], v[3], lo, hi, w[3], foot[3], pt[3];
    *param = 0.0;
    *success = 0;
    if (!e || !curve || !point) return e;
    lineData(curve, b, v, &lo, &hi);
    load(pt, point, 3);
    sub(pt, b, w);
    double t = clamp(dot(w, v) / dot(v, v), lo, hi);
    for (int i = 0; i < 3; i++) foot[i] = b[i] + t * v[i];
    *param = t;
    *success = 1;
    return setPoints(e, foot, pt);
}

/* ---- rays ---- */
EXPORT LinEnt *acgeray2d_create(void) { return make(RAY, 2); }
EXPORT LinEnt *acgeray2d_copy(LinEnt *src) { return copyOf(src, RAY, 2); }
EXPORT LinEnt *acgeray2d_createPoints(const double *a, const double *b) { return setPoints(make(RAY, 2), a, b); }
EXPORT LinEnt *acgeray2d_createPointVector(const double *a, const double *v) { return setPointVector(make(RAY, 2), a, v); }
EXPORT void acgeray2d_free(LinEnt *e) { free(e); }
EXPORT LinEnt *acgeray2d_setPoints(LinEnt *e, const double *a, const double *b) { return setPoints(e, a, b); }
EXPORT LinEnt *acgeray2d_setPointVector(LinEnt *e, const double *a, const double *v) { return setPointVector(e, a, v); }
EXPORT LinEnt *acgeray2d_assign(LinEnt *e, const LinEnt *o) { return assign(e, o); }

EXPORT LinEnt *acgeray3d_create(void) { return make(RAY, 3); }
EXPORT LinEnt *acgeray3d_copy(LinEnt *src) { return copyOf(src, RAY, 3); }
EXPORT LinEnt *acgeray3d_createPoints(const double *a, const double *b) { return setPoints(make(RAY, 3), a, b); }
EXPORT LinEnt *acgeray3d_createPointVector(const double *a, const double *v) { return setPointVector(make(RAY, 3), a, v); }
EXPORT void acgeray3d_free(LinEnt *e) { free(e); }
EXPORT LinEnt *acgeray3d_setPoints(LinEnt *e, const double *a, const double *b) { return setPoints(e, a, b); }
EXPORT LinEnt *acgeray3d_setPointVector(LinEnt *e, const double *a, const double *v) { return setPointVector(e, a, v); }
EXPORT LinEnt *acgeray3d_assign(LinEnt *e, const LinEnt *o) { return assign(e, o); }

/* ---- queries shared by all linear entities (pointOnLine, unit direction, kind) ---- */
static double *pointOnLine(LinEnt *e) { memcpy(e->out, e->p, sizeof e->out); return e->out; }
static double *direction(LinEnt *e)
{
    if (e->kind == SEG) sub(e->q, e->p, e->out); else memcpy(e->out, e->q, sizeof e->out);
    unit(e->out);
    return e->out;
}
EXPORT double *acgelinearent2d_pointOnLine(LinEnt *e) { return pointOnLine(e); }
EXPORT double *acgelinearent2d_direction(LinEnt *e) { return direction(e); }
EXPORT double *acgelinearent3d_pointOnLine(LinEnt *e) { return pointOnLine(e); }
EXPORT double *acgelinearent3d_direction(LinEnt *e) { return direction(e); }
EXPORT double *acgelinearent3d_endPoint(LinEnt *e) { memcpy(e->out, e->q, sizeof e->out); return e->out; }
EXPORT int acgelinearent3d_kind(LinEnt *e) { return e->kind; }
