/*
 * Stand-in for kernel32's QueryPerformanceCounter and QueryPerformanceFrequency (Win32 high
 * resolution timer), for CodeSiteManager's time stamps under Mono. The counter is the monotonic
 * clock in nanoseconds, so the frequency is 1,000,000,000 per second. Both return a Win32 BOOL and
 * write a LARGE_INTEGER (64-bit) through the pointer.
 */
#include <stdint.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    if (count == NULL || clock_gettime(CLOCK_MONOTONIC, &ts) != 0)
        return 0;
    *count = (int64_t)ts.tv_sec * 1000000000 + ts.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    if (frequency == NULL)
        return 0;
    *frequency = 1000000000;
    return 1;
}
