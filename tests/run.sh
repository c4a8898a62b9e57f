#!/bin/bash
# Runs the program on the shipped housing.csv and checks one printed line for each job.
cd "$(dirname "$0")/../src/Visual_Studio_Project/California_Housing/California_Housing" || exit 1
out=$(dotnet run 2>&1)
passed=0 failed=0
check() { if grep -qxF -- "$1" <<<"$out"; then ((passed++)); else ((failed++)); echo "FAIL: no line '$1'"; fi; }
check " |-- total_bedrooms: DOUBLE"
check "41 | 880 | 129 | 322 | 126 | 8.3252 | 452600 | NEAR BAY"
check "There are 3 properties near Bay Area"
check "Total population is: 3696"
check "6.5217 | 273700"
echo "$passed passed, $failed failed"
((failed == 0))
