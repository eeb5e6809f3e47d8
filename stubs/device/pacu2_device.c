/*
 * Stand-in for the PACU2 unit's native driver library (PACU2_COMMAND_LIB_x86.dll). It exports
 * every entry point that PACU2CommandProvider declares and simulates the units in memory, so
 * that the program and its tests run without hardware.
 *
 * The units come from PACU2_SIM_UNITS when it is set: entries "serial" or "serial:product",
 * separated by ';'. Otherwise there are two PACU2 units, the second reporting a pump failure,
 * and one unit of another product.
 *
 * Build: gcc -shared -fPIC -o PACU2_COMMAND_LIB_x86.dll pacu2_device.c
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#ifdef _WIN32
#define EXPORT __declspec(dllexport)
#else
#define EXPORT __attribute__((visibility("default")))
#endif

#define MAX_UNITS 8
#define FAILED -1
/* Outlet humidity above this, in %RH, is reported as high. */
#define HIGH_OUTLET_HUMIDITY 30.0f

typedef struct
{
    char serial[32];
    char product[32];
    int open;
    float pump_intensity;
    int dark_mode;
    int filter1_hours;
    int filter2_hours;
    int board_temperature;
    int board_humidity;
    float inlet_humidity;
    int pump_failure;
} Unit;

static Unit units[MAX_UNITS];
static int unit_count = -1;
static char last_error[256] = "";

static void add_unit(const char *serial, const char *product, int pump_failure)
{
    if (unit_count >= MAX_UNITS)
        return;
    Unit *u = &units[unit_count++];
    memset(u, 0, sizeof *u);
    snprintf(u->serial, sizeof u->serial, "%s", serial);
    snprintf(u->product, sizeof u->product, "%s", product);
    u->pump_intensity = 50.0f;
    u->filter1_hours = 120;
    u->filter2_hours = 80;
    u->board_temperature = 35;
    u->board_humidity = 25;
    u->inlet_humidity = 45.0f;
    u->pump_failure = pump_failure;
}

static void load_units(void)
{
    if (unit_count >= 0)
        return;
    unit_count = 0;
    const char *list = getenv("PACU2_SIM_UNITS");
    if (list == NULL)
    {
        add_unit("M00000001", "PACU2", 0);
        add_unit("M00000002", "PACU2", 1);
        add_unit("M00000003", "OTHER", 0);
        return;
    }
    char copy[512];
    snprintf(copy, sizeof copy, "%s", list);
    for (char *entry = strtok(copy, ";"); entry != NULL; entry = strtok(NULL, ";"))
    {
        char *product = strchr(entry, ':');
        if (product != NULL)
            *product++ = '\0';
        add_unit(entry, product != NULL ? product : "PACU2", 0);
    }
}

static int fail(const char *message, int hdl)
{
    snprintf(last_error, sizeof last_error, message, hdl);
    return FAILED;
}

/* The open unit of a handle, or NULL with the last error set. */
static Unit *unit_of(int hdl)
{
    load_units();
    if (hdl < 0 || hdl >= unit_count || !units[hdl].open)
    {
        fail("Invalid device handle %d", hdl);
        return NULL;
    }
    return &units[hdl];
}

#define UNIT_OR_FAIL Unit *u = unit_of(hdl); if (u == NULL) return FAILED

static float outlet_humidity(const Unit *u)
{
    /* The harder the pump runs, the drier the outlet air. */
    return u->inlet_humidity * (1.0f - u->pump_intensity * 0.008f);
}

/* Seven comma-terminated fields a unit: serial, two ids, product, maker, port, description. */
EXPORT int List(unsigned char *b, int size)
{
    load_units();
    int used = 0;
    memset(b, 0, size);
    for (int i = 0; i < unit_count; i++)
    {
        int n = snprintf((char *)b + used, size - used, "%s,1313,%d,%s,Thorlabs,COM%d,%s unit,",
                         units[i].serial, 0x8000 + i, units[i].product, i + 3, units[i].product);
        if (n >= size - used)
        {
            memset(b, 0, size);
            return fail("List buffer too small", 0);
        }
        used += n;
    }
    return 0;
}

EXPORT int Open(const char *serialNo)
{
    load_units();
    for (int i = 0; i < unit_count; i++)
    {
        if (strcmp(units[i].serial, serialNo) == 0 && strcmp(units[i].product, "PACU2") == 0)
        {
            units[i].open = 1;
            return i;
        }
    }
    fail("No PACU2 unit with this serial number", 0);
    return FAILED;
}

EXPORT int Close(int hdl)
{
    UNIT_OR_FAIL;
    u->open = 0;
    return 0;
}

EXPORT int Get_FW_HW_info(int hdl, unsigned char *b, int size)
{
    UNIT_OR_FAIL;
    snprintf((char *)b, size, "HW1.0 FW1.2.3");
    return 0;
}

EXPORT int Get_pump_intensity(int hdl, float *intensity)
{
    UNIT_OR_FAIL;
    *intensity = u->pump_intensity;
    return 0;
}

EXPORT int Set_pump_intensity(int hdl, float intensity)
{
    UNIT_OR_FAIL;
    if (intensity < 0.1f || intensity > 100.0f)
        return fail("Pump intensity out of range on handle %d", hdl);
    u->pump_intensity = intensity;
    return 0;
}

EXPORT int Get_board_temperature(int hdl, int *temperature)
{
    UNIT_OR_FAIL;
    *temperature = u->board_temperature;
    return 0;
}

EXPORT int Get_board_Humidity(int hdl, int *humidity)
{
    UNIT_OR_FAIL;
    *humidity = u->board_humidity;
    return 0;
}

EXPORT int Get_inlet_humidity(int hdl, float *humidity)
{
    UNIT_OR_FAIL;
    *humidity = u->inlet_humidity;
    return 0;
}

EXPORT int Get_outlet_humidity(int hdl, float *humidity)
{
    UNIT_OR_FAIL;
    *humidity = outlet_humidity(u);
    return 0;
}

EXPORT int Get_filter1_time(int hdl, int *hours)
{
    UNIT_OR_FAIL;
    *hours = u->filter1_hours;
    return 0;
}

EXPORT int Reset_filter1_time(int hdl)
{
    UNIT_OR_FAIL;
    u->filter1_hours = 0;
    return 0;
}

EXPORT int Get_filter2_time(int hdl, int *hours)
{
    UNIT_OR_FAIL;
    *hours = u->filter2_hours;
    return 0;
}

EXPORT int Reset_filter2_time(int hdl)
{
    UNIT_OR_FAIL;
    u->filter2_hours = 0;
    return 0;
}

EXPORT int Set_dark_mode(int hdl, int enable)
{
    UNIT_OR_FAIL;
    u->dark_mode = enable != 0;
    return 0;
}

EXPORT int Get_dark_mode(int hdl, int *enable)
{
    UNIT_OR_FAIL;
    *enable = u->dark_mode;
    return 0;
}

EXPORT int Is_outlet_humidity_high(int hdl, int *isHigh)
{
    UNIT_OR_FAIL;
    *isHigh = outlet_humidity(u) > HIGH_OUTLET_HUMIDITY;
    return 0;
}

EXPORT int Get_status(int hdl, int *inletHumidityFailure, int *outletHumidityFailure, int *pumpFailure)
{
    UNIT_OR_FAIL;
    *inletHumidityFailure = 0;
    *outletHumidityFailure = 0;
    *pumpFailure = u->pump_failure;
    return 0;
}

/* Copies the last error; a buffer too small gets nothing and the size it needs is returned. */
EXPORT int Get_last_error(unsigned char *b, int size)
{
    int needed = (int)strlen(last_error) + 1;
    if (size < needed)
        return needed;
    memcpy(b, last_error, needed);
    return 0;
}
