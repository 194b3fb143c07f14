#!/usr/bin/env bash
# Builds the termb.DLL stand-in and the program, reads a GB2312 card file, and checks the name and sex printed;
# then checks that with no card on the reader nothing is printed and the program fails.
cd "$(dirname "$0")/.." || exit 1
export LANG=C.UTF-8
app=src/ConsoleApplication1
gcc -shared -fPIC -o stubs/termb/termb.DLL stubs/termb/termb.c || exit 1
dotnet build --nologo -v q "$app/ConsoleApplication1.csproj" || exit 1
card=$(mktemp)
printf '张三\n男\n' | iconv -f UTF-8 -t GB2312 > "$card"
passed=0 failed=0
out=$(LD_LIBRARY_PATH=stubs/termb TERMB_CARD="$card" mono "$app/bin/Debug/net48/ConsoleApplication1.exe")
if [ "$out" = $'张三\n男' ]; then
    passed=$((passed + 1))
else
    echo "read a card: expected 张三 and 男, got: $out"
    failed=$((failed + 1))
fi
rm -f "$card"
out=$(LD_LIBRARY_PATH=stubs/termb TERMB_CARD="$card" mono "$app/bin/Debug/net48/ConsoleApplication1.exe" 2>/dev/null)
if [ $? -ne 0 ] && [ -z "$out" ]; then
    passed=$((passed + 1))
else
    echo "no card: expected a failure and no output, got: $out"
    failed=$((failed + 1))
fi
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
